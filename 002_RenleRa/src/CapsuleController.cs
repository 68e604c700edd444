/*
 * On a death event from its own object's HealthAndDamageNew, spawns prefabToSpawn beside the
 * capsule and raises CapsuleDestroyedEvent with the capsule and the new item. The handler is
 * attached in OnEnable and removed in OnDisable, so re-enabling does not add a second
 * subscription.
 */
using UnityEngine;

public class CapsuleController : MonoBehaviour
{
	public delegate void CapsuleDestroyedEventHandler(GameObject capsule, GameObject spawnedItem);
	public event CapsuleDestroyedEventHandler CapsuleDestroyedEvent;

    public GameObject prefabToSpawn;

    void OnEnable()
    {
        GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
    }

    void OnDisable()
    {
        GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
    }

    private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
    {
        GameObject ship = GameObject.FindWithTag(Tags.Ship);

        if (!GameObjectUtilities.NotNullAndActive(ship))
        {
            return;
        }

        // initialise new object push direction
        Vector3 objectPushDirection = (GetComponent<Transform>().position - ship.GetComponent<Transform>().position).normalized;

        // The normalized direction places the item exactly one world unit from the capsule, on the
        // side facing away from the ship.
        GameObject spawnedItem = Instantiate(prefabToSpawn, GetComponent<Transform>().position + objectPushDirection,
                                                            Quaternion.identity) as GameObject;

        // send out capsule destroyed event
        if (CapsuleDestroyedEvent != null)
        {
            CapsuleDestroyedEvent(gameObject, spawnedItem);
        }
    }
}
