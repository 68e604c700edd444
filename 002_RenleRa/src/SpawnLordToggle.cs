/*
 * Base toggle that always allows spawning and accumulation; LevelSpawnLord merges all toggles by
 * their priority.
 */
using UnityEngine;

public class SpawnLordToggle : MonoBehaviour 
{
    public int priority;

    public virtual void SpawnLordEnabled(out bool enabled, out bool rampEnabled)
    {
        enabled = true;
        rampEnabled = true;
    }
}
