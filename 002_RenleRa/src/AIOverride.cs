/*
 * Base class for AI overrides: a priority plus a virtual weight and direction that both default to
 * zero.
 */
using UnityEngine;

// AI Override Base
public class AIOverride : MonoBehaviour
{
    public int priority;

    public virtual float Weight()
    {
        return 0.0f;
    }

    public virtual Vector3 AIDirection()
    {
        return Vector3.zero;
    }
}
