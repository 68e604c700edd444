/*
 * Shield override with a constant full weight whose direction points from the ship to this object,
 * except while it overlaps a collider tagged Shield.
 */
using UnityEngine;

public class ClawsBulletShieldAIOverride : ShieldAIOverride
{
    public Transform parentTransform;
    private bool stopBlock;
    private Vector3 velocity;
    private Vector3 lastPos;

    private GameObject ship;
    private Transform shipTransform;

    private Transform selfTransform;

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

    private void OnTriggerEnter(Collider other)
    {
        // Set when a Shield-tagged collider enters and cleared when one exits.
        if (other.CompareTag("Shield"))
        {
            this.stopBlock = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Shield"))
        {
            this.stopBlock = false;
        }
    }

    public override float Weight()
    {
        return 1.0f;
    }

    public override Vector3 AIDirection()
    {
        // While touching the shield, the direction is zero.
        if (this.stopBlock)
        {
            return Vector3.zero;
        }

        return this.selfTransform.position - this.shipTransform.position;
    }
}
