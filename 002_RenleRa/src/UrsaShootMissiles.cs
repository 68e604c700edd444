/*
 * Missile attack for Ursa that fires from the hand on the target's side. Before ShootCommand.Begin
 * runs, it moves the bullet spawn point and the first pre-shoot and shoot particle systems onto
 * that hand, sets the spawn angle and fully weights that arm's Animator layer. End zeros both
 * layers.
 */
using UnityEngine;

public class UrsaShootMissiles : ShootCommand
{
	private enum side
	{
		centre,
		left,
		right
	}
	public GameObject rHand;
	public GameObject lHand;
	public float bulletSpawnAngle = 35;
	/// <summary>
	/// These Animator layer indices for the right and left arm must match the layer order in the
	/// controller.
	/// </summary>
	int	armRLayer = 6;
	int armLLayer = 7;
	
	public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
	{
		side player = whichSideCloser(targetObject);
		if (player == side.centre)
		{
			// Random.Range with ints excludes the max, so this gives 0 or 1 with even odds.
			int randomNum = Random.Range(0, 2);
			if (randomNum == 0)
				player = side.right;
			else
				player = side.left;
		}
		if (player == side.right)
		{
			// With the default 35, the right hand fires at 145 degrees with particles at local y
			// -3. The left hand fires at -35 degrees with particles at y +3.
			prepareGameObjects(rHand, -bulletSpawnAngle + 180, new Vector3(0f, -3f,0f));
			selfAnimator.SetLayerWeight(armRLayer, 1);
			selfAnimator.SetLayerWeight(armLLayer, 0);
		}
		else
		{
			prepareGameObjects(lHand, -bulletSpawnAngle, new Vector3(0f, 3f,0f));
			selfAnimator.SetLayerWeight(armRLayer, 0);
			selfAnimator.SetLayerWeight(armLLayer, 1);
		}
		
		// The base Begin is called last, so the spawn point and particles are already on the right
		// hand when shooting begins.
		base.Begin(targetObject, finishedDelegate);
	}

	//check wich side is player by using closer distance
	side whichSideCloser(GameObject targetObject)
	{
		float distBaseLeft = Vector3.Distance(transform.position - (transform.right * 5), targetObject.transform.position);
		float distBaseRight = Vector3.Distance(transform.position + (transform.right * 5), targetObject.transform.position);
		
		// Equal distances within 0.000001 count as centre, and Begin breaks that tie at random.
		if (Mathf.Abs(distBaseLeft - distBaseRight) < 0.000001f)
		{
			return side.centre; //something is wrong. just return anything
		}
		else
		{
			if (distBaseLeft < distBaseRight)
			{
				return side.left;
			}
			else
			{
				return side.right;
			}
		}
	}

	void prepareGameObjects(GameObject whichHand, float whichAngle, Vector3 chargeParticlesOffset)
	{
		shootProperties.bulletSpawnPoint.transform.position = whichHand.transform.position;
		// These objects stay parented to the hand after the shot and get moved again on the next
		// Begin.
		shootProperties.bulletSpawnPoint.transform.parent = whichHand.transform;
		shootProperties.bulletSpawnPoint.transform.localEulerAngles = new Vector3(0f, 0f, whichAngle);
		shootProperties.preshootParticleSystems[0].transform.parent = whichHand.transform;
		shootProperties.preshootParticleSystems[0].transform.localPosition = chargeParticlesOffset;
		shootProperties.shootParticleSystems[0].transform.parent = whichHand.transform;
		shootProperties.shootParticleSystems[0].transform.localPosition = chargeParticlesOffset;
	}
	public override void End()
	{
		selfAnimator.SetLayerWeight(armRLayer, 0);
		selfAnimator.SetLayerWeight(armLLayer, 0);
		base.End();
	}
}
