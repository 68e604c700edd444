/*
 * Placed bomb that, on Start, takes its explosion settings from the layout on its level tile if
 * there is one, and makes itself a camera focus target. After 4 seconds it stops being a camera
 * target, spawns its death explosions, spawns the explosion prefab, starts it with the chosen
 * settings and then destroys itself.
 */
using UnityEngine;

public class KamikazeBombController : MonoBehaviour
{
	public GameObject kamikazeBombExplosionPrefab;
    /// <summary>
    /// Filled in from the inspector, and replaced in Start when the tile holds a
    /// KamikazeBombExplosionLayout.
    /// </summary>
    public KamikazeBombExplosionController.ExplosionDetails explosionDetails;
    private static readonly float DelayBeforeExplodingBomb = 4f;

	// Use this for initialization
	void Start()
	{
		LevelTileMap tileMap = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>().tileMap;
		
		Transform selfTransform = GetComponent<Transform>();
        // The tile is found by turning the bomb's world position into a tile coordinate and
        // reading the content at that coordinate.
        GameObject tile = tileMap.ContentAtTilePosition(LevelTileMap.WorldPositionToTilePosition(selfTransform.position));

        KamikazeBombExplosionLayout layout = tile.GetComponent<KamikazeBombExplosionLayout>();
		if (layout != null)
		{
            explosionDetails = layout.explosionDetails;
		}

        GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().RegisterCameraFocusTarget(gameObject);

        // The timer is tied to this object, and explode runs once the 4 second delay has passed.
        CoroutineTimer.RunTimer(DelayBeforeExplodingBomb, gameObject, explode);
	}

	private void explode()
	{
        GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().UnregisterCameraFocusTarget(gameObject);

        // Play a bunch of minor explosions.
        DeathExplosion[] deathExplosions = GetComponent<HealthAndDamageNew>().damageProperties.deathExplosions;
		foreach ( DeathExplosion deathExplosion in deathExplosions )
		{
			foreach ( GameObject explosion in deathExplosion.explosions )
			{
				Instantiate( explosion , transform.position , Quaternion.identity );
			}
		}

        GameObject kamikazeBombExplosion = Instantiate(kamikazeBombExplosionPrefab, transform.position, Quaternion.identity) as GameObject;
        KamikazeBombExplosionController kamikazeBombExplosionController = kamikazeBombExplosion.GetComponent<KamikazeBombExplosionController>();
        // The settings are handed to the separate explosion object, which from then on handles
        // growth, damage and cleanup on its own.
        kamikazeBombExplosionController.Explode(explosionDetails);

        Destroy(gameObject);
	}

	// Recieve and handle Mecanim events.
	private void MecanimEventPlaySound()
	{
		GetComponent<AudioSource>().Play();
	}
    
    // Draw the explosion size.
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        Vector3 position = transform.position;
        if (explosionDetails.finalTarget)
        {
            position = explosionDetails.finalTarget.transform.position;
        }

        // finalScale is halved for the radius because the explosion's uniform x/y scale is its
        // diameter.
        Gizmos.DrawWireSphere(position, explosionDetails.finalScale / 2f);
    }
}
