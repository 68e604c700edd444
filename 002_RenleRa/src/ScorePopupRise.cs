/*
 * Moves its object along its local up axis at riseSpeed units per second.
 */
using UnityEngine;

public class ScorePopupRise : MonoBehaviour
{
  public float riseSpeed = 10f;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		transform.Translate(0, riseSpeed * Time.deltaTime, 0);
	}
}
