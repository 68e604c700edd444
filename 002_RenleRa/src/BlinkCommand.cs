/*
 * Performs a blink teleport for an enemy. Begin makes it invincible and starts a coroutine that
 * plays the pre-blink animation, sound and particles under preTeleportDrag. The enemy then jumps
 * to the opposite side of its target, drag is restored, the post-blink animation is waited out and
 * End is called, which lifts the invincibility before base.End.
 */
using System.Collections;
using UnityEngine;

public class BlinkCommand : BehaviourCommand {
	public static readonly string Teleporting = "Teleporting";

	public float preBlinkAnimationLength;
	
	public float postBlinkAnimationLength;
	
	public GameObject teleportResiduePrefab;
	
	public float teleportResidueOffsetTowardsTarget = 5.0f;
	
	public GameObject[] particleSystems;
	
	public float preTeleportDrag;
	
	public AudioSource audioTeleport;
	
	public float audioTeleportDelay = 0.3f;
	
	private Animator animator;
	
	private float initialDrag;
	
	private void Start() {
		animator = GetComponent<Animator>();
		
		initialDrag = GetComponent<Rigidbody>().drag;
	}
	
	public override void Begin (GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
	{
		base.Begin (targetObject, finishedDelegate);
		
		GetComponent<HealthAndDamageNew>().isInvincible = true;
		
		StartCoroutine(blinkCoroutine());
	}
	
	private IEnumerator blinkCoroutine() {
		animator.SetBool(Teleporting, true);

		audioTeleport.PlayDelayed(audioTeleportDelay);

		foreach (var particleSystem in particleSystems) {
			particleSystem.GetComponent<ParticleSystem>().Play();
		}
		
		GetComponent<Rigidbody>().drag = preTeleportDrag;
		
		yield return new WaitForSeconds(preBlinkAnimationLength);
		
		var selfTransform = transform;
		var priorPosition = selfTransform.position;
		
		var teleportVector = targetTransform.position - selfTransform.position;
		// Doubling the offset mirrors the position through the target. Starting at (0,0) with the
		// target at (3,4), the enemy lands at (6,8), the same distance beyond the target.
		var baseVector = 2 * teleportVector;

		selfTransform.position += baseVector;
		// A half turn about Z reverses facing to match the swapped side.
		transform.Rotate(Vector3.forward, 180);
		
		GetComponent<Rigidbody>().drag = initialDrag;

		if (teleportResiduePrefab != null) {
			// The residue spawns at the old spot, moved teleportResidueOffsetTowardsTarget units
			// toward the target's current position.
			Instantiate(teleportResiduePrefab, priorPosition + (targetTransform.position - priorPosition).normalized * teleportResidueOffsetTowardsTarget, Quaternion.identity);
		}

		animator.SetBool(Teleporting, false);
		
		yield return new WaitForSeconds(postBlinkAnimationLength);
		
		foreach (var particleSystem in particleSystems) {
			particleSystem.GetComponent<ParticleSystem>().Stop();
		}
		
		End();
	}
	
	public override void End ()
	{
		GetComponent<HealthAndDamageNew>().isInvincible = false;
		
		base.End ();
	}
}
