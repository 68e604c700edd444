/*
 * Spawns one item on start and then destroys the spawner. It spawns a map bottle when the level
 * details object has a PointsOfInterestController, a world map exists and the world map controller
 * allows it; otherwise it spawns a health powerup. The item is placed one unit from the spawner,
 * away from an active ship, and with no active ship nothing spawns.
 */
using UnityEngine;

public class MapMarkerCapsuleItemSpawner : MonoBehaviour {
    public GameObject healthPowerupPrefab;
    public GameObject mapBottlePrefab;

    // Use this for initialization
    void Start ()
    {
        spawnItem();
        Destroy(gameObject);
    }

    private void spawnItem()
    {
        GameObject ship = GameObject.FindWithTag(Tags.Ship);
        if (ship == null || !ship.activeSelf) {
            return;
        }

        GameObject powerupPrefab = null;

        if (GameObject.FindWithTag(Tags.LevelDetails).GetComponent<PointsOfInterestController>() != null
            && GameObject.FindWithTag(Tags.WorldMap) != null
            && SceneSingleton<WorldMapController>.SharedSceneInstance.CanSpawnMapBottlePowerup())
        {
            powerupPrefab = mapBottlePrefab;

        } else {
            powerupPrefab = healthPowerupPrefab;
        }

        Vector3 pushDir = (transform.position - ship.transform.position).normalized;
        Instantiate(powerupPrefab, transform.position + pushDir, Quaternion.identity);
    }
}
