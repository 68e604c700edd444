/*
 * Disables spawning once the ship has been slow for longer than disableTime seconds, and also
 * disables accumulation when disableAccumulationWhenDisabled is set. In the Playing state, Update
 * adds frame time to a timer while the check is on, the ship is below minVelocityThreshold and no
 * warp safe room exists. Any other Playing frame resets the timer to zero.
 */
using UnityEngine;

public class SpawnLordShipIdleToggle : SpawnLordToggle 
{
    private float shipIdleTimer;
    private bool inWarpSafeRoom;

    private Rigidbody shipRigidbody;

    public bool disableWhenShipIdle = true;
    public bool disableAccumulationWhenDisabled = true;
    public float minVelocityThreshold = 8.0f;
    public float disableTime = 25.0f;

    private void OnEnable()
    {
        EventManager.SharedInstance.AddListener<WarpSafeRoomCreatedEvent>(warpSafeRoomCreatedEventHandler);
        EventManager.SharedInstance.AddListener<WarpSafeRoomDestroyedEvent>(warpSafeRoomDestroyedEventHandler);
    }

    private void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<WarpSafeRoomCreatedEvent>(warpSafeRoomCreatedEventHandler);
        EventManager.SharedInstance.RemoveListener<WarpSafeRoomDestroyedEvent>(warpSafeRoomDestroyedEventHandler);
    }

    private void Start()
    {
        var ship = GameObject.FindWithTag("Ship");
        shipRigidbody = ship.GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // Outside the Playing state the timer is neither advanced nor reset, so a pause keeps the
        // idle time already built up.
        if (GameStateManager.SharedInstance.currentState == GameState.Playing)
        {
            if (disableWhenShipIdle && shipRigidbody.velocity.sqrMagnitude < minVelocityThreshold * minVelocityThreshold && !inWarpSafeRoom)
            {
                shipIdleTimer += Time.deltaTime;
            }
            else
            {
                shipIdleTimer = 0;
            }
        }
    }
    
    public override void SpawnLordEnabled(out bool enabled, out bool accumulationEnabled)
    {
        // The comparison is strict: with the default of 25 s, the toggle turns off on the first
        // check after the timer passes 25.
        if(shipIdleTimer > disableTime)
        {
            enabled = false;
            accumulationEnabled = !disableAccumulationWhenDisabled;
        }
        else
        {
            enabled = true;
            accumulationEnabled = true;
        }
    }
	
    private void warpSafeRoomCreatedEventHandler(WarpSafeRoomCreatedEvent e)
    {
        inWarpSafeRoom = true;
    }

    private void warpSafeRoomDestroyedEventHandler(WarpSafeRoomDestroyedEvent e)
    {
        inWarpSafeRoom = false;
    }
}
