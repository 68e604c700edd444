using UnityEngine;

// Add this script to the LevelDetails object.
public class KamikazeBombExplosionLevelModifier : MonoBehaviour
{
    /// <summary>
    /// Multiplies the growth speeds and the final size of every explosion in the level.
    /// </summary>
    public float explosionGrowthSpeedFactor = 1f;
    public float explosionSizeFactor = 1f;
}
