/*
 * Shield override whose weight is switched by charge events. Every ChargeAtCommand on the parent
 * object sets the weight to 1 when its charge begins and to 0 when it ends. OnEnable subscribes to
 * these events and OnDisable removes them, and the direction always points from the ship to this
 * object.
 */
using UnityEngine;

public class ChargeClawsBulletShieldAIOverride : ShieldAIOverride
{
    public Transform parentTransform;
    /// <summary>
    /// Stays at 0 until the first BeginChargeEvent arrives.
    /// </summary>
    private float weight;
    
    private GameObject ship;
    private Transform shipTransform;

    private Transform selfTransform;

    private void Awake()
    {
        this.selfTransform = GetComponent<Transform>();
    }

    private void OnEnable()
    {
        // Subscribes to all ChargeAtCommand components on the parent, so a charge by any one of
        // them drives the weight.
        ChargeAtCommand[] chargeAtCommands = this.parentTransform.GetComponents<ChargeAtCommand>();

        for (int i = 0; i < chargeAtCommands.Length; i++)
        {
            chargeAtCommands[i].BeginChargeEvent += this.BeginChargeEventHandler;
            chargeAtCommands[i].EndChargeEvent += this.EndChargeEventHandler;
        }
    }

    private void OnDisable()
    {
        ChargeAtCommand[] chargeAtCommands = this.parentTransform.GetComponents<ChargeAtCommand>();

        for (int i = 0; i < chargeAtCommands.Length; i++)
        {
            chargeAtCommands[i].BeginChargeEvent -= this.BeginChargeEventHandler;
            chargeAtCommands[i].EndChargeEvent -= this.EndChargeEventHandler;
        }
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

    public override float Weight()
    {
        return this.weight;
    }

    public override Vector3 AIDirection()
    {
        // Needs shipTransform, which Start sets only if the ship was active.
        return this.selfTransform.position - this.shipTransform.position;
    }

    private void EndChargeEventHandler()
    {
        this.weight = 0;
    }

    private void BeginChargeEventHandler()
    {
        this.weight = 1;
    }
}
