/*
 * On Awake, turns the object about z by a random 0, 120 or 240 degrees.
 */
using UnityEngine;

public class RandomPyramidRotation : MonoBehaviour {

	void Awake ()
	{
		int randomRotation = Random.Range(0, 3) * 120;
		transform.Rotate(0, 0, randomRotation);
	}
}
