/*
 * Turns a sun into a bullet redirector. When a qualifying bullet enters its trigger, the sun
 * spawns one or five flare bullets at the hit point, aimed at the nearest enemy target in range or
 * pushed away from the ship, then goes on cooldown and shakes the camera. Its size is randomized
 * once in Awake and exposed through radius, and an optional orbit object is switched on after a
 * delay following each LevelWillStartEvent.
 */
using UnityEngine;

public class SunController : MonoBehaviour, IRadiusProvider
{
    private static readonly float CameraShakeAmount = 0.2f;
    private static readonly int NumberOfMultiBulletsToSpawn = 5;
    private static readonly float MultiBulletDamageThreshold = 0.5f;
    private static readonly float SunSearchSphereRadius = 10f;
    private static readonly float TargetDotShipThreshold = 0.72f;
    private static readonly float OrbitDelay = 3.5f;
    
    public ScreenVisibility screenVisibility;
    public GameObject flareBulletPrefab;
    public float bulletAngleRandomness;
    public CoroutineTimer cantFireTimer;
    public CoroutineTimer initialCantFireTimer;
    public Rangef SizeRange = new Rangef( 1.5f, 2.1f );
    public float bulletsAngleAwayFromShipFactor;
    public bool createSunBulletsWhenOffscreen;

    public GameObject orbit;

    private float size;
    private bool canFire = true;
    private SphereCollider sphereCollider;
    private Transform selfTransform;
    private GameObject ship;
    private Transform shipTransform;

    private void OnEnable ()
    {
        EventManager.SharedInstance.AddListener< LevelWillStartEvent >( levelWillStartEventHandler );
    }
    
    private void OnDisable ()
    {
        EventManager.SharedInstance.RemoveListener< LevelWillStartEvent >( levelWillStartEventHandler );
    }
    
    private void Awake ()
    {
        sphereCollider = GetComponent< SphereCollider >();
        selfTransform = transform;
        
        // The scale is uniform, which is what lets radius read only the x axis.
        size = SizeRange.RandomValue();
        transform.localScale = new Vector3( size, size, size );

        // A zero duration leaves the sun able to fire from the start.
        if( initialCantFireTimer.TimerDuration > 0.0f )
        {
            canFire = false;
            initialCantFireTimer.Start( gameObject, enableFiring );
        }

        if( orbit != null )
        {
            orbit.gameObject.SetActive( false );
        }
    }

    private void Start ()
    {
        ship = GameObject.FindWithTag( "Ship" );
        
        if( GameObjectUtilities.NotNullAndActive( ship ) )
        {
            shipTransform = ship.GetComponent< Transform >();
        }
    }
    
    private void OnTriggerEnter ( Collider other )
    {
        if( !screenVisibility.visible && !createSunBulletsWhenOffscreen )
        {
            return;
        }

        // The tag test short-circuits first, so BulletController is only read from objects tagged
        // Bullet.
        if( !other.CompareTag( "Bullet" ) || !canFire
            || other.GetComponent< DontCreateSunBullet >() != null
            || other.GetComponent< BulletController >().origin == BulletController.BulletOrigin.TrueNeutral )
        {
            return;
        }
        
        int numberOfBulletsToSpawn = 1;
        
        // Damage above 0.5 or a CreateMultipleSunBullets marker gives NumberOfMultiBulletsToSpawn
        // (5) bullets.
        if( (other.GetComponent< BulletController >().damage > MultiBulletDamageThreshold)
            || other.GetComponent< CreateMultipleSunBullets >() != null )
        {
            numberOfBulletsToSpawn = NumberOfMultiBulletsToSpawn;
        }
        
        Transform bulletTransform = other.GetComponent< Transform >();

        Vector3 newBulletForward = (bulletTransform.position - selfTransform.position).normalized;

        // Without an active ship the world origin is used instead, so triggerForward then points
        // from the origin to the bullet.
        Vector3 shipToTriggerVector = GameObjectUtilities.NotNullAndActive( ship ) ? shipTransform.position : Vector3.zero;
        Vector3 triggerForward = (bulletTransform.position - shipToTriggerVector).normalized;
        GameObject target = searchForNewTarget( bulletTransform.position );

        if( target != null )
        {
            newBulletForward = (target.transform.position - bulletTransform.position).normalized;

            // The aim is bent away from the ship only when it points back toward the ship within
            // about 44 degrees (cos 44° ≈ 0.72); e.g. aiming straight at the ship gives a dot of 1
            // and is bent.
            if( -Vector3.Dot( newBulletForward, triggerForward ) > TargetDotShipThreshold )
            {
                newBulletForward += triggerForward * bulletsAngleAwayFromShipFactor;
            }
        }
        else
        {
            // With no target, the outward direction from the sun's centre is also pushed along the
            // ship-to-bullet direction.
            newBulletForward += triggerForward * bulletsAngleAwayFromShipFactor;
        }
        
        for( int i = 0; i < numberOfBulletsToSpawn; ++i )
        {
            // The random value is used as the x component of an up vector, not as degrees: 0.5
            // tilts the prefab's local up axis by atan(0.5), about 27 degrees, from
            // newBulletForward.
            float bulletConeDeviationAngle = Random.Range( -bulletAngleRandomness, bulletAngleRandomness );
            Vector3 newBulletUp = new Vector3( bulletConeDeviationAngle, 1.0f, 0.0f ).normalized;
            
            GameObject sunBullet = Instantiate( flareBulletPrefab, bulletTransform.position, Quaternion.FromToRotation( newBulletUp, newBulletForward ) ) as GameObject;

            BulletController newBulletController = sunBullet.GetComponent< BulletController >();
            newBulletController.origin = BulletController.BulletOrigin.Friendly;
            newBulletController.sourceObject = gameObject;
        }
        
        // Further bullets are ignored until cantFireTimer calls enableFiring.
        canFire = false;
        cantFireTimer.Start( gameObject, enableFiring );
       
        GameObject.FindWithTag( "CameraShaker" ).GetComponent< CameraShakerController >().ShakeCameraDirectional( MathUtilities.RandomOnUnitDisc() * CameraShakeAmount );
    }

    private GameObject searchForNewTarget ( Vector3 spawnPosition )
    {
        // NameToLayer gives a layer index; the shift turns it into the bitmask that OverlapSphere
        // expects.
        int layer = 1 << LayerMask.NameToLayer( "EnemyShip");
        float minDistance = float.PositiveInfinity;
        Collider target = null;

        foreach( var col in Physics.OverlapSphere( spawnPosition, SunSearchSphereRadius, layer ) )
        {
            Vector3 directionVec = col.transform.position - spawnPosition;
            // Squared distances keep the same order as real ones, so the nearest hit is found
            // without square roots.
            float distance = directionVec.sqrMagnitude;   
            
            if( distance < minDistance && col.name == "SunTarget" )
            {
                target = col;
                minDistance = distance;
            }
        }
        
        if( target != null )
        {
            // The returned object is the parent of the nearest collider named SunTarget.
            return target.transform.parent.gameObject;
        }
        
        return null;
    }
    
    private void enableFiring ()
    {
        canFire = true;
    }

    private void enableOrbit ()
    {
        orbit.gameObject.SetActive( true );
    }

    private void levelWillStartEventHandler ( LevelWillStartEvent e )
    {
        if( orbit != null )
        {
            // Each LevelWillStartEvent schedules enableOrbit OrbitDelay (3.5) seconds later.
            CoroutineTimer.RunTimer( OrbitDelay, gameObject, enableOrbit );
        }
    }

    public float radius
    {
        // E.g. a collider radius of 0.5 and a size of 2 give 1.
        get { return sphereCollider.radius * selfTransform.localScale.x; }
    }
}
