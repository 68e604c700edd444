/*
 * Pauses spawning after each MacGuffin pickup in two phases. First a timer runs for
 * forceDisabledAfterMacGuffinTime seconds, and then the toggle waits until the ship's speed goes
 * above minVelocityThreshold. In both phases, accumulation stays on only if disableAccumulation is
 * false.
 */
using UnityEngine;

public class SpawnLordMacGuffinAcquiredToggle : SpawnLordToggle 
{
    private bool updateEnabled;
    private bool forceDisableSpawn;

    /// <summary>
    /// Built on the first pickup with the duration set at that moment, so later changes to
    /// forceDisabledAfterMacGuffinTime do not affect it.
    /// </summary>
    private CoroutineTimer macGuffinJustAcquiredTimer;
    private Rigidbody shipRigidbody;
    
    public float forceDisabledAfterMacGuffinTime = 5.0f;
    public float minVelocityThreshold = 8.0f;
    public bool disableAccumulation = true;

    private void Start()
    {
        var ship = GameObject.FindWithTag("Ship");
        shipRigidbody = ship.GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        EventManager.SharedInstance.AddListener<MacGuffinAcquiredEvent>(macGuffinAcquiredEventHandler);
    }

    private void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<MacGuffinAcquiredEvent>(macGuffinAcquiredEventHandler);
    }

    private void Update()
    {
        if (!updateEnabled)
            return;

        // Compares squared values, so the default threshold of 8 means a sqrMagnitude above 64.
        if(shipRigidbody.velocity.sqrMagnitude > minVelocityThreshold * minVelocityThreshold)
        {
            updateEnabled = false;
        }
    }
    
    public override void SpawnLordEnabled(out bool enabled, out bool rampEnabled)
    {
        if(forceDisableSpawn || updateEnabled)
        {
            enabled = false;
            rampEnabled = !disableAccumulation;
        }
        else
        {
            enabled = true;
            rampEnabled = true;
        }
    }

    private void macGuffinAcquiredEventHandler(MacGuffinAcquiredEvent e)
    {
        // A pickup while the timer is running stops and restarts it, so the pause counts from the
        // latest pickup.
        if(macGuffinJustAcquiredTimer == null)
            macGuffinJustAcquiredTimer = new CoroutineTimer(forceDisabledAfterMacGuffinTime);
        else if (macGuffinJustAcquiredTimer.Running)
            macGuffinJustAcquiredTimer.Stop();

        forceDisableSpawn = true;
        macGuffinJustAcquiredTimer.Start(gameObject, macGuffinJustAcquiredTimerFired);
    }

    private void macGuffinJustAcquiredTimerFired()
    {
        forceDisableSpawn = false;
        updateEnabled = true;
    }
}
