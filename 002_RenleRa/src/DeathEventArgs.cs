using UnityEngine;

/// <summary>
/// Sent to death listeners; other is the object whose damage caused the death.
/// </summary>
public class DeathEventArgs : HealthAndDamageEventArgs
{
	public DeathEventArgs(GameObject other) : base(other)
	{
	}
}
