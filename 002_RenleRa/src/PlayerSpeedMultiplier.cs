/*
 * A serializable set of eight float values, one per movement or animation quantity of a player.
 * The parameterless constructor sets all of them to 1, and the other constructor sets all of them
 * to one given value.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSpeedMultiplier
{
	public float horizontalSpeed;
	public float fallSpeed;
	public float airAcceleration;
	public float groundAcceleration;
	public float gravityAcceleration;
	public float ladderUpSpeed;
	public float ladderDownSpeed;
	public float animatorSpeed;
	
	public PlayerSpeedMultiplier() : this(1.0f) { }
	
	public PlayerSpeedMultiplier(float value)
	{
		horizontalSpeed = value;
		fallSpeed = value;
		airAcceleration = value;
		groundAcceleration = value;
		gravityAcceleration = value;
		ladderUpSpeed = value;
		ladderDownSpeed = value;
		animatorSpeed = value;
	}
}
