/*
 * Keeps a ring of destructible shield parts orbiting a parent transform. Start spawns
 * numberOfParts parts, each with a slot index. FixedUpdate advances a shared angle and places each
 * live part on the circle, offset by its index. A part's death unsubscribes it, raises
 * AllSoccerShieldPartsDestroyedEvent when none remain and, if respawnParts is set, schedules a
 * delayed respawn in the same slot that Reform can cancel. Hits from the ship or its shield push
 * the parent away from the ship. Explode turns every live part into flying soccer balls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoccerShieldController : MonoBehaviour
{
	#region Nested Classes

	public class AllSoccerShieldPartsDestroyedEvent : GameEvent
	{
	}

	#endregion
	#region Editor

	public float radius;
	public int numberOfParts;
	public int numberOfSoccerBallsToSpawn;
	public float rotationSpeed;
	public float delayBeforePartRespawn;
	public Rangef initialSoccerBallForce;
	public float shipImpactForceToParent;

	public GameObject shieldPartPrefab;
	public GameObject soccerBallPrefab;
	
	#endregion
	#region Public
	
	public bool respawnParts = true;
	
	#endregion
	#region Private

	private Transform _parentTransform;

	private List< GameObject > shieldParts = new List<GameObject>();
	private CoroutineWrapper[] respawnPartCoroutines;	
	private float currentAngle;
	
	// Ship
	private GameObject ship;
	private Transform shipTransform;

	#endregion

    #region Unity Methods
	
	private void Awake ()
	{
		// One slot per part index, sized from numberOfParts here, so every part index must stay
		// below that count.
		respawnPartCoroutines = new CoroutineWrapper[ numberOfParts ];
	}

	private void Start ()
	{	
		ship = GameObject.FindWithTag( "Ship" );
		if ( ship.NotNullAndActive() )
		{
			shipTransform = ship.transform;
		}

		// Spawn shield parts.
		for ( int index = 0; index < numberOfParts; ++index )
		{
			spawnShieldPart( index );
		}
	}
	
	private void FixedUpdate ()
	{
		// The angle is in radians and advances by rotationSpeed per second of fixed time. With 4
		// parts the offset is π/2, so part 2 sits π ahead of part 0.
		currentAngle = MathUtilities.CyclicClamp( currentAngle + rotationSpeed * TimeManager.fixedDeltaTime, 2 * Mathf.PI );
		float angleOffset = 2 * Mathf.PI / numberOfParts;
		foreach ( GameObject shieldPartGameObject in shieldParts )
		{
			float angle = currentAngle + shieldPartGameObject.GetComponent<SoccerShieldPartController>().index * angleOffset;
			// Parts lie in the XY plane around the parent, so parentTransform must be assigned
			// before the first FixedUpdate.
			shieldPartGameObject.transform.position = parentTransform.position + radius * new Vector3( Mathf.Cos( angle ), Mathf.Sin( angle ) );
		}
	}

	#endregion
	#region Public

	public Transform parentTransform
	{
		get
		{
			return _parentTransform;
		}		
		set
		{
			_parentTransform = value;
			// Setting the parent also reparents this shield object under it.
			transform.parent = _parentTransform;
		}
	}
	
	public void Explode ()
	{
		foreach ( GameObject part in shieldParts )
		{
			part.GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
			part.GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;

			createFlyingSoccerBall( part.transform.position );		
			Destroy( part );
		}
		// Pending respawn coroutines are left running here; only Reform cancels them.
		shieldParts.Clear();
	}
	
	#endregion
	#region Private Methods
	
	private void createFlyingSoccerBall ( Vector3 initialPosition )
	{
		for ( int i = 0; i < numberOfSoccerBallsToSpawn; ++i )
		{
			GameObject flyingSoccerBall = Instantiate( soccerBallPrefab, initialPosition, Quaternion.identity ) as GameObject;
			Rigidbody flyingSoccerBallRigidbody = flyingSoccerBall.GetComponent<Rigidbody>();
			// Acceleration mode ignores each ball's mass. Every ball gets its own random
			// magnitude, directed outward from the parent through the part's position.
			flyingSoccerBallRigidbody.AddForce( initialSoccerBallForce.RandomValue() * (initialPosition - parentTransform.position).normalized, ForceMode.Acceleration );
		}
	}

	public void Reform ()
	{
		// Cancel existing coroutines
		for ( int i = 0; i < respawnPartCoroutines.Length; ++i )
		{
			CoroutineWrapper coroutine = respawnPartCoroutines[ i ];
			if ( coroutine != null )
			{
				coroutine.Cancel();
			}
			respawnPartCoroutines[ i ] = null;
		}

		// Spawn shield parts.
		for ( int index = 0; index < numberOfParts; ++index )
		{
			spawnShieldPart( index );
		}
	}

	private void spawnShieldPart ( int index )
	{
		// Create part
		GameObject shieldPart = Instantiate( shieldPartPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
		shieldPart.GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
		shieldPart.GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
		shieldPart.GetComponent<SoccerShieldPartController>().Setup( index, parentTransform );
		shieldParts.Add( shieldPart );
	}
	
	#endregion
	#region Coroutines

	IEnumerator respawnPartAfterDelay ( int partIndex )
	{
		yield return new WaitForSeconds( delayBeforePartRespawn );
		spawnShieldPart( partIndex );

		// Mark completion
		respawnPartCoroutines[ partIndex ] = null;
	}

	#endregion
	#region Callbacks
	
	void deathEventHandler ( GameObject sender, DeathEventArgs eventArgs )
	{
		sender.GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
		sender.GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
		shieldParts.Remove( sender );

		if ( shieldParts.Count == 0 )
		{
			EventManager.SharedInstance.Raise( new AllSoccerShieldPartsDestroyedEvent() );
		}


		if ( respawnParts )
		{
			// Respawn 
			CoroutineWrapper newCoroutine = this.StartCoroutineWrapper( respawnPartAfterDelay( sender.GetComponent<SoccerShieldPartController>().index ) );
			respawnPartCoroutines[ sender.GetComponent<SoccerShieldPartController>().index ] = newCoroutine;
		}
	}
	
	void damageEventHandler ( GameObject sender, DamageEventArgs eventArgs )
	{
		// If hit by ship laser or ship
		if ( eventArgs.other != null && ( eventArgs.other.CompareTag( "ShipHitSphere" ) ||
			eventArgs.other.CompareTag( "Shield" ) ) )
		{
			// Add impact force
			if ( shipImpactForceToParent > 0 && ship.NotNullAndActive() )
			{
				Vector3 direction = parentTransform.position - shipTransform.position;
				// The direction points from the ship to the parent. VelocityChange adds the speed
				// directly, whatever the parent's mass.
				parentTransform.GetComponent<Rigidbody>().AddForce( shipImpactForceToParent * direction.XY().normalized, ForceMode.VelocityChange );
			}
		}
	}
	
	#endregion
}
