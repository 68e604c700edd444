using UnityEngine;

/// <summary>
/// Follows the ship and spawns icicles at rotated spawn points, at most one per timer tick and
/// capped at maxNumberOfIcicles.
/// </summary>
public class IcicleSpawnerController : MonoBehaviour {
	
	public GameObject iciclePrefab;
	public Transform[] icicleSpawnPoints;
	public CoroutineTimer initialDelayTimer;
	public CoroutineTimer icicleSpawnTimer;
	public int maxNumberOfIcicles = 5;
	
	private int icicleIndex;
	private int numberOfSpawnedIcicles;
	
	private GameObject ship;
	
	void Start() {
		ship = GameObject.FindWithTag("Ship");
		
		// Without a ship, no timers start and nothing spawns.
		if(ship != null) {
			// Follow the Player
			transform.position = ship.transform.position;
			
			// Pick an angular starting position to randomise the spawn points a bit
			transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0, 360));
			
			initialDelayTimer.Start(this.gameObject, () => {
				beginIcicles();
			});
		}
	}
	
	void FixedUpdate() {
		if(ship != null) {
			// Follow the Player
			transform.position = ship.transform.position;
		}
	}
	
	private void beginIcicles() {
		icicleSpawnTimer.Start(this.gameObject, () => {
			spawnIcicle();
		});
	}
	
	private void spawnIcicle() {
		// Each spawn point is tried at most once. The timer stops when points or the cap run out.
		if(icicleIndex < icicleSpawnPoints.Length &&
		   numberOfSpawnedIcicles < maxNumberOfIcicles) {
		
			Vector3 icicleSpawnPosition = icicleSpawnPoints[icicleIndex].position;
			
			// Get the viewport position of the icicle spawn position.
			// The X and Y coordinates are in the range [0,1] if they are in view, regardless of the Z value
			Vector3 viewPosition = Camera.main.WorldToViewportPoint(icicleSpawnPosition);
			
			// First check to see that the spawn position doesn't overlap existing colliders
			if(!Physics.CheckSphere(icicleSpawnPosition, 1f, 1 << LayerMask.NameToLayer("Terrain")) &&
			   !Physics.CheckSphere(icicleSpawnPosition, 1f, 1 << LayerMask.NameToLayer("ShipHitSphere")) &&
			   !Physics.CheckSphere(icicleSpawnPosition, 1f, 1 << LayerMask.NameToLayer("Shield")) &&
			   viewPosition.x > 0f && viewPosition.x < 1f &&
			   viewPosition.y > 0f && viewPosition.y < 1f) {
				 
				GameObject icicle = Instantiate(iciclePrefab, icicleSpawnPosition, Quaternion.identity) as GameObject;
				BulletController bulletController = icicle.GetComponent<BulletController>();
				
				// To make sure the collider detection works
				bulletController.origin = BulletController.BulletOrigin.Enemy;
				
				// We could just let the initial vector be 0, but this makes the movement a bit more predictable, and gives
				//     us some feedback in the editor.
				bulletController.initialVector = transform.position - icicle.transform.position;
				
				numberOfSpawnedIcicles++;
				icicleIndex++;
			}
			else {
				// Try the next spawn point straight away
				icicleIndex++;
				spawnIcicle();
			}
		}
		else {
			icicleSpawnTimer.Stop();
		}
	}
}
