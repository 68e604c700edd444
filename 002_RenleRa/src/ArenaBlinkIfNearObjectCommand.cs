/*
 * Adds a proximity rule to the arena blink: the base conditions must hold and the object must be
 * within blinkTriggerProximity of blinkTriggerTransform, compared as squared distances.
 */
using UnityEngine;

public class ArenaBlinkIfNearObjectCommand: ArenaBlinkCommand
{
	public float blinkTriggerProximity = 55;
	
	protected override bool checkBlinkConditions()
	{
		return
			base.checkBlinkConditions() &&
				(selfTransform.position - blinkTriggerTransform.position).sqrMagnitude < blinkTriggerProximity * blinkTriggerProximity;
	}

	void OnDrawGizmosSelected()
	{
		if (blinkTriggerTransform != null)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(blinkTriggerTransform.position, blinkTriggerProximity);
		}
	}
	
	/// <summary>
	/// Must be set before Begin, since the conditions check reads its position.
	/// </summary>
	public Transform blinkTriggerTransform { get; set; }
}
