/*
 * Each frame, sets the turret and yamato ignore flags while the frag bomb is within ignoreDistance
 * of an active ship and clears them when it is farther away.
 */
using UnityEngine;

// AIIgnore
public class FragBombAIIgnore : AIIgnore
{
    private Transform selfTransform;

    private GameObject ship;
    private Transform shipTransform;

    public float ignoreDistance;

    private void Awake()
    {
        this.selfTransform = GetComponent<Transform>();
    }

    // Use this for initialization
    private void Start()
    {
        this.ship = GameObject.FindWithTag("Ship");

        if (GameObjectUtilities.NotNullAndActive(this.ship))
        {
            this.shipTransform = this.ship.GetComponent<Transform>();
        }
    }
	
	// Update is called once per frame
	private void Update ()
	{
        if (GameObjectUtilities.NotNullAndActive(this.ship))
        {
            // Squared distances avoid a square root. For example, an ignoreDistance of 5 compares
            // against 25.
            float distanceSqrd = (this.selfTransform.position - this.shipTransform.position).sqrMagnitude;

            // Without an active ship, both flags keep their last values.
            if (distanceSqrd <= this.ignoreDistance*this.ignoreDistance)
            {
                this.turretShouldIgnore = true;
                this.yamatoShouldIgnore = true;
            }
            else
            {
                this.turretShouldIgnore = false;
                this.yamatoShouldIgnore = false;
            }
        }
    }
}
