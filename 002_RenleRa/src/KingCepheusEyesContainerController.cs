/*
 * Spawns a pair of boss eyes and moves a camera focus point between them until both die. Setup
 * must run first. It builds the eye list, subscribes to each eye's death and bullet events, and
 * starts a health bar over both eyes. It also registers the focus object with the camera target
 * and enables per-frame focus updates. Each death unsubscribes that eye. The first death plays a
 * sound. The last unregisters the focus, cancels running ShootCommands on that eye and raises
 * AllEyesDestroyedEvent with it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class KingCepheusEyesContainerController : MonoBehaviour
{
	#region Editor

	public Transform focusObjectTransform;

	/// <summary>
	/// Range within which the ship counts as near an eye; Update compares it squared against
	/// squared distances.
	/// </summary>
	public float eyeExitDistance;

	public GameObject eyePrefab;
	public GameObject healthBarPrefab;
	public GameObject audioFirstEyeDeathPrefab;

	#endregion
	#region Private

	private List<GameObject> eyes;
	/// <summary>
	/// Stays false until Setup has created the eye list, so Update never reads the list before it
	/// exists.
	/// </summary>
	private bool updateFocusObject = false;

	// Ship
	private GameObject ship;
	private Transform shipTransform;

	#endregion
	#region Public

	/// <summary>
	/// Raised once, with the last eye to die, after that eye's destroyOnDeath flag has been
	/// cleared.
	/// </summary>
	public event Action<GameObject> AllEyesDestroyedEvent;

	#endregion

	#region Unity Methods
	
	private void Start ()
	{
		ship = GameObject.FindWithTag( "Ship" );
		if ( ship.NotNullAndActive() )
		{
			shipTransform = ship.GetComponent<Transform>();
		}
	}
	
	private void Update ()
	{
		// Position focus object based off closest eye to ship
		if ( updateFocusObject && ship.NotNullAndActive() )
		{
			if ( eyes.Count == 2 )
			{
				Transform eye1 = eyes[ 0 ].transform;
				Transform eye2 = eyes[ 1 ].transform;
				
				float sqrDistanceEye1ToShip = (shipTransform.position - eye1.position).sqrMagnitude;
				float sqrDistanceEye2ToShip = (shipTransform.position - eye2.position).sqrMagnitude;
				
				// Both eyes far: focus the nearer one. For example, with eyeExitDistance 5
				// (squared 25), squared distances 36 and 49 pick eye 1. Exactly one eye near:
				// focus that eye. Both near: focus the midpoint.
				if ( sqrDistanceEye1ToShip > eyeExitDistance * eyeExitDistance && sqrDistanceEye2ToShip > eyeExitDistance * eyeExitDistance )
				{
					// Set focus object position to the eye closest to the ship
					focusObjectTransform.position = sqrDistanceEye1ToShip < sqrDistanceEye2ToShip ? eye1.position : eye2.position;
				}
				else if ( sqrDistanceEye1ToShip <= eyeExitDistance * eyeExitDistance && sqrDistanceEye2ToShip > eyeExitDistance * eyeExitDistance )
				{
					// Set focus object position to eye 1 position
					focusObjectTransform.position = eye1.position;
				}
				else if ( sqrDistanceEye2ToShip <= eyeExitDistance * eyeExitDistance && sqrDistanceEye1ToShip > eyeExitDistance * eyeExitDistance )
				{
					// Set focus object position to eye 2 position
					focusObjectTransform.position = eye2.position;
				}
				else
				{
					// Set focus object position to half way between eyes
					focusObjectTransform.position = (eye1.position + eye2.position) * 0.5f;
				}
			}
			else if ( eyes.Count == 1 )
			{
				// Once one eye has died, the focus simply follows the survivor.
				focusObjectTransform.position = eyes[ 0 ].transform.position;
			}
		}
	}

	private void bulletInstantiatedEventHandler ( GameObject sender, GameObject instantiatedBullet )
	{		
		// Every bullet either eye fires plays its own eyeball audio through the missile
		// controller.
		instantiatedBullet.GetComponent<KingCepheusEnergyMissileController>().audioCepheusEyeball.Play();
	}
	
	#endregion

	#region Public
	
	public void Setup ( Vector3 leftEyePosition, Vector3 rightEyePosition )
	{
		eyes = new List<GameObject>();
		
		eyes.Add( Instantiate( eyePrefab, leftEyePosition, Quaternion.identity ) as GameObject );
		eyes.Add( Instantiate( eyePrefab, rightEyePosition, Quaternion.identity ) as GameObject );
		
		foreach ( GameObject eye in eyes )
		{
			eye.GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
			eye.GetComponent<ShootCommand>().BulletInstantiatedEvent += bulletInstantiatedEventHandler;
		}
		
		// Create boss health bar
		GameObject bossHealthBarGameObject = Instantiate( healthBarPrefab, healthBarPrefab.transform.position, healthBarPrefab.transform.rotation ) as GameObject;
		// The bar reads both eyes' health components, indexed 0 and 1, so it relies on exactly two
		// eyes existing here.
		bossHealthBarGameObject.GetComponent<BossHealthBarController>().Begin( Localizer.SharedInstance.GetStringValue( "Enemy.DisplayName.KingCepheusEyes" ).ToUpper(), eyes[ 0 ].GetComponent<HealthAndDamageNew>(), eyes[ 1 ].GetComponent<HealthAndDamageNew>() );
		
		// Set camera target to focus object
		GameObject.FindWithTag( "CameraTarget" ).GetComponent<CameraTarget>().RegisterCameraFocusTarget( focusObjectTransform.gameObject );
		// Start updating camera focus object position
		updateFocusObject = true;
	}
	
	private void deathEventHandler ( GameObject sender, DeathEventArgs e )
	{
		sender.GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
		sender.GetComponent<ShootCommand>().BulletInstantiatedEvent -= bulletInstantiatedEventHandler;
		
		eyes.Remove( sender );
		if ( eyes.Count == 0 )
		{
			// Unregister camera focus target
			GameObject.FindWithTag( "CameraTarget" ).GetComponent<CameraTarget>().UnregisterCameraFocusTarget( focusObjectTransform.gameObject );
			// Stop updating camera focus object position
			updateFocusObject = false;
			
			// Cancel any commands on the container.
			ShootCommand[] shootCommands = sender.GetComponents<ShootCommand>();
			foreach ( ShootCommand shootCommand in shootCommands )
			{
				if ( shootCommand.running )
				{
					shootCommand.Cancel();
				}
			}
			
			// Cleared before the event is raised, because listeners receive this eye as the
			// sender.
			sender.GetComponent<HealthAndDamageNew>().destroyOnDeath = false;
			
			if ( AllEyesDestroyedEvent != null )
			{
				AllEyesDestroyedEvent( sender );
			}
		}
		else if ( eyes.Count == 1 )
		{
			// Only the first of the two deaths reaches this branch, so the sound plays once.
			Instantiate( audioFirstEyeDeathPrefab, sender.transform.position, Quaternion.identity );
		}
	}
	
	#endregion
}
