/*
 * Plays a scripted death for the ship. StartSequence runs a coroutine that turns on slow motion,
 * disables input and camera follow and shakes the camera. The ship then spins and is pushed for
 * RotationTime seconds while invincible, and is finally dealt damage equal to its full health.
 */
using System.Collections;
using UnityEngine;

public class WormholeEngineDestructionSequence : MonoBehaviour
{
    public void StartSequence()
    {
        this.StartCoroutine(this.sequenceCoroutine());
    }

    private static readonly float RotationTime = 2.5f;
    private static readonly float RotationSpeed = 360;
    private static readonly float ForceMagnitude = 3000;

    private IEnumerator sequenceCoroutine()
    {
        // Slow motion
        TimeManager.PushTimeScale(0.6f, TimeManager.TimeScaleSource.ShipDestroyed);

        // Controls and camera
        Controls.playerInputEnabled = false;        
        // Decrements the follow value instead of setting it, so it is lowered by one rather than
        // forced off.
        GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>().following--;
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Crash);

        GameObject ship = GameObject.FindWithTag("Ship");
        Transform shipTransform = ship.transform;
        Rigidbody shipRigidbody = ship.GetComponent<Rigidbody>();
        HealthAndDamageNew shipHD = ship.GetComponent<HealthAndDamageNew>();
        shipHD.isInvincible = true;

        Vector3 finalForceVector = MathUtilities.RandomOnUnitDisc();
        // The push starts perpendicular to the final direction, rotated -90 degrees about Z. The
        // loop lerps it toward the final direction as elapsedTime runs from 0 to RotationTime, so
        // at 1.25 s it lies halfway between them.
        Vector3 initialForceVector = (Quaternion.Euler(0, 0, -90) * finalForceVector);

        float elapsedTime = 0;
        
        while (elapsedTime < WormholeEngineDestructionSequence.RotationTime)
        {
            yield return null;

            elapsedTime += Time.deltaTime;

            // Safe guard if wormhole engine passes through the black hole
            if (ship == null || ship.activeSelf == false)
            {
                // After the break the code below still runs, but only touches the ship if it still exists.
                break;
            }

            // At 360 degrees per second over 2.5 seconds, the ship turns about two and a half
            // times.
            shipTransform.Rotate(0, 0, WormholeEngineDestructionSequence.RotationSpeed * Time.deltaTime);

            Vector3 forceDirection = Vector3.Lerp(initialForceVector, finalForceVector, elapsedTime / WormholeEngineDestructionSequence.RotationTime);

            shipRigidbody.AddForce(
                forceDirection * WormholeEngineDestructionSequence.ForceMagnitude * Time.deltaTime,
                ForceMode.Acceleration);
        }

        if (ship != null)
        {
            // Ensure engine is not propeled into the void
            shipTransform.rotation = Quaternion.identity;

            // Invincibility, set before the spin, is cleared first so that the damage equal to
            // current health can be applied.
            shipHD.isInvincible = false;
            shipHD.Damage(shipHD.health, null);
        }

        Controls.playerInputEnabled = true;
    }
}
