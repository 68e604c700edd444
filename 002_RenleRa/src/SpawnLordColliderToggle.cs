/*
 * Turns off both spawning and point accumulation while a collider tagged ShipHitSphere is inside a
 * trigger whose events a CollisionForwarder passes on to this component. The enter event sets the
 * flag and the exit event clears it.
 */
using UnityEngine;

public class SpawnLordColliderToggle : SpawnLordToggle, ITriggerHandler
{
    private bool collidingWithShip;

    public bool disableAccumulationWhenDisabled = true;
    
    public override void SpawnLordEnabled(out bool enabled, out bool accumulationEnabled)
    {        
        enabled = accumulationEnabled = !collidingWithShip;
    }
    
    public void OnForwardedTriggerEnter(CollisionForwarder forwarder, Collider other) 
    {
        if(other.CompareTag("ShipHitSphere"))
            collidingWithShip = true;
    }

    public void OnForwardedTriggerStay (CollisionForwarder forwarder, Collider other) 
    {
    }

    public void OnForwardedTriggerExit (CollisionForwarder forwarder, Collider other) 
    {
        if(other.CompareTag("ShipHitSphere"))
            collidingWithShip = false;
    }
}
