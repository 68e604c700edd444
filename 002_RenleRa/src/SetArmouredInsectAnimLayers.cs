/*
 * Every LateUpdate, sets animator layer 2's weight to one of two inspector values, chosen by
 * whether this object's ArmourHandler reports vulnerability.
 */
using UnityEngine;

public class SetArmouredInsectAnimLayers : MonoBehaviour
{
	public float reduceJiggleLayerWeight = 0.6f;	
	/// <summary>
	/// With no default, this is 0, so the vulnerable state turns layer 2 off unless a value is set
	/// in the inspector.
	/// </summary>
	public float reduceJiggleLayerWeightWhenVulnerable;

	Animator animator;
	
	void Start () 
	{
		animator = GetComponent<Animator>();
	}

	void LateUpdate () 
	{
		if (GetComponent<ArmourHandler>().isVulnerable == true)
		{
			animator.SetLayerWeight(2, reduceJiggleLayerWeightWhenVulnerable);
		}
		else
		{
			animator.SetLayerWeight(2, reduceJiggleLayerWeight);
		}
	}
}
