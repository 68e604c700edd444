/*
 * Handles trigger hits on one of the ship's spheres and acts on the other object's tag. Terrain
 * gives a bounce effect or sparks. MacGuffins and powerups apply their effect to the ship and are
 * consumed. Enemies and friends take impact force and damage, and asteroids take damage plus a
 * push that grows with relative speed. Start finds the ship by tag, which overwrites the inspector
 * field.
 */
using UnityEngine;

public class ShipHitSphere : MonoBehaviour
{
    public GameObject ship;
    public GameObject engine;
    public GameObject shield;

    public float impactDamageDealt;
    public float impactForceDealt;
    public bool immuneToTerrainDamage;
    public bool useTerrainBounceAnimation;

    public GameObject shipBounceParticlesPrefab;

    private HealthAndDamageNew healthAndDamage;
    private HealthAndDamageNew shipHealthAndDamage;

    private ShipController shipController;

    void Start()
    {
        ship = GameObject.FindWithTag("Ship");
        shipController = ship.GetComponent<ShipController>();
    }

    void OnTriggerEnter(Collider other)
    {
        processCollision(other.gameObject);
    }

    //Make sure the spheres don't overlap, or this will get called twice
    void processCollision(GameObject other)
    {
        // NotNullAndActive is checked first, so a terrain hit does nothing once the ship is gone
        // or inactive.
        if (other.CompareTag("Terrain") && GameObjectUtilities.NotNullAndActive(ship))
        {
            // Bounce particles spawn on the ship's surface toward the terrain: the ship position
            // plus the unit vector toward the other object times the ship radius. With a radius of
            // 2 they appear 2 units out.
            if (immuneToTerrainDamage && shipBounceParticlesPrefab != null)
            {
                //Instantiate particle system in between the things that collided 
                Instantiate(shipBounceParticlesPrefab, ship.transform.position + (other.transform.position - ship.transform.position).normalized * shipController.radius, Quaternion.identity);
                ship.GetComponent<Animator>().SetTrigger("ShipBounce");
            }
            else
            {
                // Aims the parent of the sparks at the terrain so the sparks face the hit. Both
                // lookups need an object tagged AsteroidSparks.
                GameObject.FindWithTag("AsteroidSparks").transform.parent.transform.LookAt(other.gameObject.transform.position);
                GameObject.FindWithTag("AsteroidSparks").GetComponent<ParticleSystem>().Play();
            }
        }
        else if (other.CompareTag("MacGuffin"))
        {
            // Needs an object tagged CampaignLevel.
            GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>().MacGuffinAcquired();
            shipController.AddHealth(other.GetComponent<PowerupController>().healthRecharge);
            other.GetComponent<PowerupController>().Poof();
        }
        else if (other.CompareTag("Powerup"))
        {
            PowerupController powerup = other.GetComponent<PowerupController>();
            // The event is raised before the type is handled, so listeners hear of every powerup,
            // including types with no branch below.
            EventManager.SharedInstance.Raise(new ShipAcquiredPowerupEvent(powerup.type, other.gameObject));

            if (powerup.type == PowerupController.PowerupType.Pill)
            {
                shipController.AddHealth(other.GetComponent<PowerupController>().healthRecharge);
                powerup.Poof();
            }
            else if (powerup.type == PowerupController.PowerupType.Heart)
            {
                shipController.AddHealth(other.GetComponent<PowerupController>().healthRecharge);
                powerup.Poof();
            }
            else if (powerup.type == PowerupController.PowerupType.Present)
            {
                shipController.GeneratePresent(PlayerNumber.PlayerNone);
                powerup.Poof();
            }
            else if (powerup.type == PowerupController.PowerupType.PresentCrowbar)
            {
                shipController.GeneratePresentCrowbar(PlayerNumber.PlayerNone);
                powerup.Poof();
            }
            else if (powerup.type == PowerupController.PowerupType.EngineVulnerable)
            {
                // The crystal is parented to the ship interior and socketed into the first engine
                // control station, so at least one engine station must exist.
                var engineVulnerableCrystal = Instantiate(other.GetComponent<VulnerableEngineProperties>().crystalPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                engineVulnerableCrystal.transform.parent = shipController.shipInterior.transform;
                var engineControlStation = shipController.GetControlStations(ControlID.Engine);
                engineControlStation[0].GetComponent<ControlStation>().SocketCrystal(engineVulnerableCrystal);
                powerup.Poof();
            }
            else if (powerup.type == PowerupController.PowerupType.StationEnable)
            {
                var stationsToEnable = shipController.GetControlStations(other.GetComponent<StationEnableProperties>().enableControlID);
                foreach (var station in stationsToEnable)
                {
                    // Every station with the powerup's control ID is shown.
                    station.GetComponent<HideStation>().Show(true);
                }
                powerup.Poof();
            }
            else if (powerup.type == PowerupController.PowerupType.PointOfInterest)
            {
                // The powerup is consumed first. Its map marker acts only when the world map
                // reports that it highlighted an undiscovered MacGuffin icon.
                powerup.Poof();
                if (WorldMapController.SharedSceneInstance.HighlightUndiscoveredMacGuffinIcon())
                {
                    other.GetComponent<PowerupMapMarkerController>().PerformActions();
                }
            }
        }
        else if (other.CompareTag("Enemy") || other.CompareTag("Friend"))
        {
            // Damage goes to the health component reached through the collider, and the force
            // points from this sphere toward the target.
            HealthAndDamageNew healthAndDamageNew = other.GetComponent<Collider>().GetAttachedHealthAndDamage();
            healthAndDamageNew.Impact(impactForceDealt, (other.transform.position - transform.position).normalized);
            healthAndDamageNew.Damage(impactDamageDealt, gameObject);
            EnemyController enemyController = other.GetComponent<EnemyController>();
            if (enemyController != null)
            {
                enemyController.Wobble();
            }
        }
        else if (other.CompareTag("Asteroid"))
        {
            HealthAndDamageNew healthAndDamageNew = other.GetComponent<HealthAndDamageNew>();
            healthAndDamageNew.Damage(impactDamageDealt, gameObject);

            // The force grows with relative speed: a base of 10 with velocities (5,0) and (-3,0)
            // gives 10 + 8 = 18. The direction is taken from the ship's centre, not from this
            // sphere.
            healthAndDamageNew.Impact(impactForceDealt + (GetComponent<Collider>().attachedRigidbody.velocity - other.GetComponent<Rigidbody>().velocity).magnitude, (other.transform.position - ship.transform.position).normalized, true);
        }


    }
}
