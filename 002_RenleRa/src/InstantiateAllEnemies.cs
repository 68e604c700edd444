/*
 * Spawns every manual and automatic prefab not listed in excludedPrefabs at a random point on a
 * 60-unit circle around the ship. A prefab that appears in both lists is spawned twice.
 */
using UnityEngine;

public class InstantiateAllEnemies : MonoBehaviour
{
	public GameObject[] excludedPrefabs;
	public GameObject[] manualPrefabs;
	public GameObject[] automaticPrefabs;

	// Use this for initialization
	void Start()
	{
		instantiateEnemies();
	}

	void instantiateEnemies()
	{
		instantiatePrefabs(manualPrefabs);
		instantiatePrefabs(automaticPrefabs);
	}

	void instantiatePrefabs(GameObject[] prefabList)
	{
		// The ship is looked up once per list, so an object tagged as the ship must exist.
		Vector3 shipPosition = GameObject.FindWithTag(Tags.Ship).transform.position;

		foreach (GameObject prefab in prefabList)
			if (!excludedPrefabs.Contains(prefab))
				Instantiate(prefab, shipPosition + (Vector3)MathUtilities.RandomOnUnitCircle() * 60, Quaternion.identity);
	}
}
