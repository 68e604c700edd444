/*
 * Base health multiplier; subclasses override GetModifier, whose default returns 0.
 */
using UnityEngine;

public class HealthModifier : MonoBehaviour
{
	public virtual float GetModifier()
	{
		return 0.0f;
	}

}
