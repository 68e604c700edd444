/*
 * Instantiates the listed prefabs only on the first Awake, which a static flag tracks, and
 * destroys itself in both cases.
 */
using UnityEngine;

public class GlobalInitializationController : MonoBehaviour {
	
	public static bool initialized
	{
		get;
		private set;
	}
	
	public GameObject[] initializationObjects;
	
	void Awake()
	{
		if(initialized)
		{
			Destroy(gameObject);
		} else
		{
			foreach(GameObject initializationObject in initializationObjects)
			{
				Instantiate(initializationObject);
			}
			
			initialized = true;
			
			// Only let effect the first scene...
			Destroy(gameObject);
		}
	}
}
