using System;
using UnityEngine;

/// <summary>
/// Spawns its items on its first frame and then destroys itself
/// </summary>
public class ItemSpawnerController : MonoBehaviour {
	public GameObject[] contents;
	public float itemOffsetPosition; //a random added position the item will rocket towwards when ejected from the goody box
	public float itemOffsetForce;
	public float itemAwayFromShipForce; //force that pushes the item away from the ship
	public bool randomStartRotation; //whether or not to start the item with a random rotation

    /// <summary>
    /// Spawning is deferred to the first Update, then the spawner destroys itself, so it spawns
    /// only once.
    /// </summary>
    void Update() {
		spawnItem();
		Destroy(gameObject);
	}

	private void spawnItem() {
		GameObject ship = GameObject.FindWithTag("Ship");
		
		//Ship is not in play
		if(ship == null || !ship.activeSelf)
			return;

		foreach(GameObject item in contents) {
			// Unit direction from ship to spawner with z dropped; items spawn one unit outward
			// along it, plus random jitter.
			Vector3 position = (transform.position - ship.transform.position).normalized;
			position = new Vector3(position.x, position.y, 0f);

			GameObject spawnedItem = (GameObject) Instantiate(item, new Vector3(transform.position.x, transform.position.y, 0f) + position + 
			                                                  new Vector3(UnityEngine.Random.Range(-itemOffsetPosition, itemOffsetPosition), UnityEngine.Random.Range(-itemOffsetPosition, itemOffsetPosition), 0f), Quaternion.identity);

			// With zero offset force the outward push is skipped too, even when
			// itemAwayFromShipForce is set.
			if(itemOffsetForce > 0)
				spawnedItem.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-itemOffsetForce, itemOffsetForce), UnityEngine.Random.Range(-itemOffsetForce, itemOffsetForce), 0f) +
                                position * itemAwayFromShipForce, ForceMode.VelocityChange);

			if(randomStartRotation)
				spawnedItem.transform.Rotate(new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 360f)));
		}//end for each item in scatter position
	}//end spawnItem
}//end class
