using UnityEngine;

/// <summary>
/// This component is just a marker. Its presents on an entity denotes that this entity should cause
/// a spikeball bullet to bounce away when the bullet hits the entity.
/// </summary>
public class SpikeballBounceAway : MonoBehaviour
{
    // Just a marker class.
}
