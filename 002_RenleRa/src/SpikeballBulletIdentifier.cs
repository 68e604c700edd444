/*
 * Marks a bullet as a spikeball and records whether it is Single or Double.
 */
using UnityEngine;

public class SpikeballBulletIdentifier : MonoBehaviour
{
    public SpikeballType type;
    
    public enum SpikeballType
    {
        Single, Double
    }
}
