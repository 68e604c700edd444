using UnityEngine;

// AI Turret Override Base
public class TurretAIOverride : AIOverride
{
    /// <summary>
    /// Lets turret logic skip its line-of-sight requirement for this override.
    /// </summary>
    public bool ignoreLineOfSight;
}
