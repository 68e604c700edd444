/*
 * Base for components that decide how a spikeball bounces off them.
 */
using UnityEngine;

public abstract class CustomSpikeballBounceAway : MonoBehaviour
{
    public abstract void BounceAway(GameObject spikeball);
}
