/*
 * Disables spawning and accumulation from a WarpSafeRoomCreatedEvent until a
 * WarpSafeRoomDestroyedEvent, using a single flag rather than a count. Two created events followed
 * by one destroyed event clear the flag. Events only arrive while the component is enabled, so an
 * event sent while it is disabled leaves the flag at its old value.
 */
using UnityEngine;

public class SpawnLordSafeRoomToggle : SpawnLordToggle
{
    private bool safeRoomExists;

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

    public override void SpawnLordEnabled(out bool enabled, out bool rampEnabled)
    {
        enabled = !safeRoomExists;
        rampEnabled = !safeRoomExists;
    }

    private void warpSafeRoomCreatedEventHandler(WarpSafeRoomCreatedEvent e)
    {
        this.safeRoomExists = true;
    }

    private void warpSafeRoomDestroyedEventHandler(WarpSafeRoomDestroyedEvent e)
    {
        this.safeRoomExists = false;
    }
}
