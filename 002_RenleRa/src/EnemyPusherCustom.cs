/*
 * Lets each instance set its push strength through pushForce instead of the fixed default.
 */
using UnityEngine;

public class EnemyPusherCustom : EnemyPusher {
    public float pushForce;
    
    protected override float internalPushForce {
        get { return pushForce; }
    }
}
