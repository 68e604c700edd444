/*
 * When a collider tagged ShipHitSphere or Shield enters this trigger, it gives the assigned parent
 * rigidbody an instant velocity change away from that collider.
 */
using UnityEngine;

public class BulletPushParentEnemy : MonoBehaviour {
    public Rigidbody parentRigidbody;
    public float pushbackForceFromBulletCollision;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ShipHitSphere") || other.CompareTag("Shield"))
        {
            Vector3 pushbackDirection = (transform.position - other.transform.position).normalized;
            // Z is dropped after normalizing, so the push stays in the XY plane, and it is weaker
            // than full force when the two positions differ in depth.
            pushbackDirection = new Vector3(pushbackDirection.x, pushbackDirection.y, 0);
            parentRigidbody.AddForce(pushbackDirection * pushbackForceFromBulletCollision, ForceMode.VelocityChange);
        }
    }
}
