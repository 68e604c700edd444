/*
 * Moves a sun in a straight line at speed each physics step until lifeTimer, started in Awake,
 * destroys it. SunWillBeDestroyedEvent is raised first, and FlyAway redirects the sun away from a
 * point at FlyAwaySpeed.
 */
using UnityEngine;
using System;

public class SunStormSunController : MonoBehaviour
{
    private static readonly float FlyAwaySpeed = 20.0f;
    
    public event Action< GameObject > SunWillBeDestroyedEvent;
    
    public Vector3 direction;
    public float speed;
    public CoroutineTimer lifeTimer;
    
    private Transform selfTransform;
    
    private void Awake ()
    {
        selfTransform = GetComponent< Transform >();
        lifeTimer.Start( gameObject, destroySelf );
    }
    
    private void FixedUpdate ()
    {
        // Translate uses the sun's local axes, which match world axes under the identity rotation
        // the spawner uses.
        selfTransform.Translate( direction.normalized * speed * TimeManager.fixedDeltaTime );
    }
    
    public void FlyAway ( Vector3 flyAwayFromPosition )
    {
        direction = ( selfTransform.position - flyAwayFromPosition ).normalized;
        speed = FlyAwaySpeed;
    }
    
    private void destroySelf ()
    {
        if( SunWillBeDestroyedEvent != null )
        {
            SunWillBeDestroyedEvent( gameObject );
        }
        
        Destroy( gameObject );
    }
}
