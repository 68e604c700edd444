/*
 * Instantiates each configured prefab in Awake at this object's position plus its offset, and
 * parents it here so it moves with this object. SpawnItem is public and returns the instance, so
 * other code can add items later.
 */
using UnityEngine;

public class HudSpawner : MonoBehaviour
{
    [System.Serializable]
    public class HudSpawnerItem
    {
        public Vector3 relativePosition;
        public GameObject prefab;
    }

    public HudSpawnerItem[] itemsToSpawn;

	private void Awake()
	{
        foreach (HudSpawnerItem item in itemsToSpawn)
        {
            SpawnItem(item.prefab, item.relativePosition);
        }
	}

    public GameObject SpawnItem(GameObject prefab, Vector3 relativePosition)
    {
        // The offset is added in world space without this transform's rotation, and each item gets
        // identity rotation.
        GameObject item = Instantiate(prefab, this.transform.position + relativePosition, Quaternion.identity) as GameObject;
        item.transform.parent = this.transform;
        return item;
    }
}
