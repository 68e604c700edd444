/*
 * Watches a kamikaze bomb for the moment its sphere fully contains the ship. If that happened by
 * the time the bomb reports it is about to be destroyed, it unlocks the achievement for all
 * players.
 */
using UnityEngine;

public class KamikazeBombAchievementTracker : MonoBehaviour
{
    private bool bombCompletelyEnvelopedShip;

    private GameObject ship;
    private Transform shipTransform;
    private ShipController shipController;

	private void OnEnable()
    {
        GetComponent<KamikazeBombExplosionController>().KamikazeBombWillBeDestroyedEvent += kamikazeBombWillBeDestroyedEventHandler;
	}

    private void OnDisable()
    {
        GetComponent<KamikazeBombExplosionController>().KamikazeBombWillBeDestroyedEvent -= kamikazeBombWillBeDestroyedEventHandler;
    }

    void Start()
    {
        ship = GameObject.FindWithTag("Ship");
        if (GameObjectUtilities.NotNullAndActive(ship))
        {
            shipTransform = ship.GetComponent<Transform>();
            shipController = ship.GetComponent<ShipController>();
        }
    }

    void OnTriggerStay(Collider other)
    {
        // The flag is checked first, so once it is set the distance test stops running and the
        // flag stays true for the rest of the bomb's life.
        if ((!bombCompletelyEnvelopedShip) && (other.CompareTag("ShipHitSphere")))
        {
            if (GameObjectUtilities.NotNullAndActive(ship))
            {
                // Uses the x scale as the bomb's diameter. For example, with scale 10 the radius
                // is 5, the ship radius is 1 and the distance is 3.5, so 5 >= 4.5 and the ship is
                // fully inside.
                float bombRadius = transform.localScale.x / 2f;
                float shipRadius = shipController.radius;

                float distance = Vector3.Distance(transform.position, shipTransform.position);

                if (bombRadius >= distance + shipRadius)
                {
                    bombCompletelyEnvelopedShip = true;
                }
            }
        }
    }

    private void kamikazeBombWillBeDestroyedEventHandler(GameObject bomb)
    {
        if (bombCompletelyEnvelopedShip)
        {
            AchievementManager.UnlockAchievement(AchievementID.SurviveAfterEnvelopedByBomb, PlayerNumber.PlayerAll);
        }
    }

}
