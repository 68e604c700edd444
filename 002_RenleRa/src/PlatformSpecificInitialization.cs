/*
 * Instantiates the standalone prefabs and then the Steam prefabs at the origin when this object
 * wakes, then destroys itself.
 */
using UnityEngine;

public class PlatformSpecificInitialization : MonoBehaviour {
	
	public GameObject[] standalonePrefabs;
	public GameObject[] steamPrefabs;
	public GameObject[] xboxOnePrefabs;
	
	void Awake()
	{
		instantiatePrefabs(standalonePrefabs);		
		instantiatePrefabs(steamPrefabs);
		
		Destroy(gameObject);
	}
	
	private void instantiatePrefabs(GameObject[] prefabs)
	{
		foreach(GameObject prefab in prefabs)
		{
			Instantiate(prefab, Vector3.zero, Quaternion.identity);
		}
	}
}
