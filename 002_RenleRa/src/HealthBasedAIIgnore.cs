using UnityEngine;

// AIIgnore
public class HealthBasedAIIgnore : AIIgnore
{
    public float percentageOfInitialHealth;

    // New Ship HealthAndDamage
    private GameObject ship;
    private HealthAndDamageNew shipHealthAndDamage;
	
    // Use this for initialization
    private void Start ()
    {
        this.ship = GameObject.FindWithTag("Ship");
        // This assumes a ship tagged "Ship" exists at Start, or this line throws.
        this.shipHealthAndDamage = this.ship.GetComponent<HealthAndDamageNew>();
    }
	
    // Update is called once per frame
    private void Update ()
    {
        // New Ship HealthAndDamage
        if (this.ship != null && this.ship.activeSelf)
        {
            // Turrets stop ignoring the ship only once its health drops below the fraction.
            // Example: initialHealth 100 and fraction 0.3 means health under 30 unignores it.
            if (this.shipHealthAndDamage.health < this.shipHealthAndDamage.initialHealth*percentageOfInitialHealth)
            {
                this.turretShouldIgnore = false;
            }
            else
            {
                this.turretShouldIgnore = true;
            }
        }
    }
}
