/*
 * Keeps spawning and accumulation off from Awake until afterInstantiationTimer fires. The timer
 * starts when an UrsaMajorInstantiatedFromConstellationEvent arrives, and the event is only heard
 * while the component is enabled. Once the timer fires, the toggle reports both as enabled, and
 * nothing turns them off again.
 */
using UnityEngine;

public class SpawnLordUrsaMajorToggle : SpawnLordToggle 
{
    public CoroutineTimer afterInstantiationTimer;

    private bool toggleActive;
    
    private void OnEnable()
    {
        EventManager.SharedInstance.AddListener<UrsaMajorInstantiatedFromConstellationEvent>(ursaMajorInstantiatedFromConstellationEvent);
    }

    private void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<UrsaMajorInstantiatedFromConstellationEvent>(ursaMajorInstantiatedFromConstellationEvent);
    }

    private void Awake()
    {
        toggleActive = true;
    }
    
    public override void SpawnLordEnabled(out bool enabled, out bool rampEnabled)
    {
        enabled = !toggleActive;
        rampEnabled = !toggleActive;
    }

    private void ursaMajorInstantiatedFromConstellationEvent(UrsaMajorInstantiatedFromConstellationEvent e)
    {
        afterInstantiationTimer.Start(gameObject, () => { toggleActive = false; });
    }
}
