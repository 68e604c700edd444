using UnityEngine;
using System.Collections;

/// <summary>
/// Top half of the connected boss; its footstep and landing animation events are deliberately empty
/// handlers so the shared animation does not fail to find a receiver.
/// </summary>
public class OrionTopController : MonoBehaviour
{
	public Transform torsoRootTransform;
	public Vector3 orionTopOffset;
	
	/// <summary>
	/// Pass in the spheres you want to block the player out of. Outside any of these spheres will blink the player back inside.
	/// </summary>
	public void SetBlinkProperties(System.Collections.Generic.IList<SphereDefiner> includeSpheres, GameObject orionBottom)
	{
		ArenaBlinkIfNearObjectCommand blinkCommand = GetComponent<ArenaBlinkIfNearObjectCommand>();
		// Passing null for the second argument sets only include spheres.
		blinkCommand.SetupBlinkArea(includeSpheres, null);
		blinkCommand.blinkTriggerTransform = orionBottom.GetComponent<Transform>();
	}
	
	void Start()
	{
		// Selects the top-half branch of the shared animator.
		GetComponent<Animator>().SetBool("OrionTop", true);
	}

	void MecanimEventLeftFootstep() { }

	void MecanimEventRightFootstep() { }

	void MecanimEventOrionLand() { }
}
