/*
 * Keeps spawning and accumulation off from Start until a timer, started by a LevelWillStartEvent,
 * fires. After that it reports both as enabled.
 */
using UnityEngine;

public class SpawnLordLevelStartToggle : SpawnLordToggle
{
    /// <summary>
    /// True means the spawn lord is held off; only the timer callback clears it, and nothing sets
    /// it back.
    /// </summary>
    private bool toggleActive;

    public CoroutineTimer spawnLordDisabledTimer;

    private void OnEnable()
    {
        EventManager.SharedInstance.AddListener<LevelWillStartEvent>(levelWillStartEventHandler);
    }

    private void OnDisable()
	{
        EventManager.SharedInstance.RemoveListener<LevelWillStartEvent>(levelWillStartEventHandler);
	}
	
    private void Start()
    {
        toggleActive = true;
    }

    public override void SpawnLordEnabled(out bool enabled, out bool rampEnabled)
    {
        enabled = !toggleActive;
        rampEnabled = !toggleActive;
    }

    private void levelWillStartEventHandler(LevelWillStartEvent e)
    {
        this.spawnLordDisabledTimer.Start(this.gameObject, spawnLordDisabledTimerFired);
    }

    private void spawnLordDisabledTimerFired()
    {
        this.toggleActive = false;
    }
}
