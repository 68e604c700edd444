/*
 * Jumps toward terrain straight above the object. Begin casts a ray along the object's up axis and
 * hands any hit terrain to WalkerMovementCommand as its target. It then runs a coroutine that
 * zeroes velocity, plays the pre-jump trigger and waits one second. Next it adds an upward
 * velocity change with the jump trigger, and ends the command after waitTimeAfterJumping. With no
 * terrain within 200 units, the command ends immediately.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Makes the game object it is applied to jump in a straight line. There is an initial setup animation that precedes the jump.
/// </summary>
public class WalkerStraightJumpCommand : BehaviourCommand
{
    private const string PreJumpAnimation = "PreJumping";

    private const string JumpAnimation = "Jumping";

    private static readonly float MaximumJumpDistance = 200f;

    private static readonly float JumpAnticipationAnimationDuration = 1f;

    public float jumpForceMagnitude;

    public float waitTimeAfterJumping = 0.4f;

    private CoroutineWrapper jumpCoroutine;

    private Transform selfTransform;

    private Rigidbody selfRigidbody;

    #region Unity Event Functions

    private void Awake()
    {
        selfTransform = GetComponent<Transform>();
        selfRigidbody = GetComponent<Rigidbody>();
    }

    #endregion


    #region BehaviourCommand Overrides

    public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
    {
        base.Begin(targetObject, finishedDelegate);

        Ray raycastRay = new Ray(selfTransform.position, selfTransform.up);
        RaycastHit raycastHit;
        if (Physics.Raycast(raycastRay, out raycastHit, MaximumJumpDistance, TerrainFinder.LayerUtility.DefaultTerrainLayerMask))
        {
            // The movement command steers toward its terrain target once it is no longer grounded,
            // so setting the target here lets it head for the hit terrain after launch.
            GetComponent<WalkerMovementCommand>().ForceTerrainTarget(raycastHit.collider.gameObject);
            jumpCoroutine = this.StartCoroutineWrapper(jump());
        }
        else
        {
            End();
        }
    }

    #endregion


    #region Class Functions

    private IEnumerator jump()
    {
        selfRigidbody.velocity = Vector3.zero;
        GetComponent<Animator>().SetTrigger(PreJumpAnimation);
        yield return new WaitForSeconds(JumpAnticipationAnimationDuration);

        // VelocityChange ignores mass, so speed along up rises by exactly jumpForceMagnitude.
        selfRigidbody.AddForce(jumpForceMagnitude * selfTransform.up, ForceMode.VelocityChange);
        GetComponent<Animator>().SetTrigger(JumpAnimation);

        yield return new WaitForSeconds(waitTimeAfterJumping);
        // Cleared before End, so the Cancel call inside End does not cancel the coroutine
        // currently running this line.
        jumpCoroutine = null;
        End();
    }

    public override void Cancel()
    {
        if (jumpCoroutine != null)
        {
            jumpCoroutine.Cancel();
            jumpCoroutine = null;
        }
    }

    public override void End()
    {
        Cancel();

        base.End();
    }

    #endregion

}
