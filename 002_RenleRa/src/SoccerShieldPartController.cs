/*
 * Gives each orbiting shield part its slot index, its parent, a random animation float speed and a
 * knockback on the ship. The spawning shield calls Setup right after instantiation. While enabled,
 * damage from the ship's hit sphere or shield applies an impulse of 20 to the ship's
 * HealthAndDamageNew through Impact, directed from this part toward the ship.
 */
using UnityEngine;

public class SoccerShieldPartController : MonoBehaviour
{
	#region Static Fields

	private static readonly Rangef FloatSpeedRange = new Rangef( 0.5f, 1f );
	private static readonly float DeathShipImpactForce = 20f;

	private static readonly string FloatSpeedAnimationName = "FloatSpeed";

	#endregion
	#region Public

	public int index
	{
		get;
		// Assigned only through Setup; the shield reads it to place and respawn the part.
		private set;
	}
	public Transform parentTransform
	{
		get;
		private set;
	}

	#endregion
	#region Private

	private GameObject ship;
	private Transform shipTransform;
	private HealthAndDamageNew shipHD;

	#endregion
	#region Unity Methods

	private void OnEnable ()
	{
		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
	}
	
	private void OnDisable ()
	{
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
	}

	private void Awake ()
	{
		// Drawn from 0.5 to 1 per part, so separate parts animate at different rates.
		GetComponent<Animator>().SetFloat( FloatSpeedAnimationName, FloatSpeedRange.RandomValue() );
	}

	private void Start ()
	{
		ship = GameObject.FindWithTag( "Ship" );
		if ( ship.NotNullAndActive() )
		{
			shipTransform = ship.transform;
			shipHD = ship.GetComponent<HealthAndDamageNew>();
		}
	}

	#endregion

	#region Public

	public void Setup ( int index, Transform parentTransform )
	{
		this.index = index;
		this.parentTransform = parentTransform;
	}

	#endregion

	#region Callbacks

	void damageEventHandler ( GameObject sender, DamageEventArgs eventArgs )
	{
		// If hit by ship laser or ship
		if ( eventArgs.other != null && ( eventArgs.other.CompareTag( "ShipHitSphere" ) ||
		    eventArgs.other.CompareTag( "Shield" ) ) )
		{
			if ( ship.NotNullAndActive() )
			{
				Vector3 direction = shipTransform.position - GetComponent<Transform>().position;
				shipHD.Impact( DeathShipImpactForce, direction, true, ForceMode.Impulse );
			}
		}
	}

	#endregion
}
