/*
 * Spins the object about its z axis at a speed drawn once in Awake from rotationSpeedRange. The
 * speed is in degrees per second, scaled by frame time.
 */
using UnityEngine;

public class RandomRotateZ : MonoBehaviour
{
	#region Editor
	
	public Rangef rotationSpeedRange;
	
	#endregion
	#region Private
	
	private float rotationSpeed;
	
	#endregion
	#region Unity Methods
	
	private void Awake ()
	{
		rotationSpeed = rotationSpeedRange.RandomValue();
	}
	
	private void Update ()
	{
		transform.Rotate( new Vector3( 0, 0, rotationSpeed ) * Time.deltaTime );
	}
	
	#endregion
}
