/*
 * Creates one moon for each entry in orbitRadii around a parent object. The full circle is split
 * into equal sectors, each moon is jittered within its sector, and the moons are stored in a fresh
 * queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoonSpawner : MonoBehaviour
{
	public float[] orbitRadii;

	public Rangef angularVelocityRange;

	public GameObject moonPrefab;

	public Queue<GameObject> moons
	{
		get;
		set;
	}

	public void SpawnMoons (GameObject parent)
	{
		moons = new Queue<GameObject>();

		// Example: four radii give sectors of π/2, and moon 1 starts near π/2, within ±π/4 of it.
		// With no radii the loop does not run and the queue stays empty.
		float offsetFieldOfViewRadians = 2*Mathf.PI/orbitRadii.Length;

		for (int i = 0; i < orbitRadii.Length; i++)
		{
			// Need a random starting angle so that they aren't always evenly spaced.
			float startingAngle = new Rangef(-0.5f*offsetFieldOfViewRadians, 0.5f*offsetFieldOfViewRadians).RandomValue();
			float previousAngle = MathUtilities.CyclicClamp(offsetFieldOfViewRadians*i + startingAngle, 2*Mathf.PI);
			float angularVelocity = angularVelocityRange.RandomValue()*MathUtilities.RandomPositiveNegative();

			Vector3 position = parent.transform.position + new Vector3(Mathf.Cos(previousAngle), Mathf.Sin(previousAngle), 0)*orbitRadii[i];
			GameObject moon = Instantiate(moonPrefab, position, Quaternion.identity) as GameObject;
			moon.GetComponent<MoonController>().Setup(parent, orbitRadii[i], angularVelocity, previousAngle);

			moons.Enqueue(moon);
		}
	}
}
