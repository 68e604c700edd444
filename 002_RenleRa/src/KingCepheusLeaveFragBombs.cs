/*
 * Drops homing frag bombs where this object stood just before each arena blink. While enabled it
 * hooks the sibling ArenaBlinkCommand's events, if that component exists. The before-blink event
 * records the position. The after-blink event spawns one bomb per spawn point, if the ship exists
 * and is active. Each bomb is offset from the recorded spot by its point's local position times
 * this object's x scale, and homes on the ship.
 */
using UnityEngine;

/// <summary>
/// Makes frag bombs spawn
/// </summary>
public class KingCepheusLeaveFragBombs : MonoBehaviour
{
	#region Editor

	public Transform[] fragBombSpawnPoints;
	public GameObject fragBombPrefab;

	#endregion
	#region Private

	private Vector3 spawnPosition;

	#endregion

	#region Unity Methods

	private void OnEnable ()
	{
		ArenaBlinkCommand blinkCommand = GetComponent<ArenaBlinkCommand>();
		if ( blinkCommand != null )
		{
			blinkCommand.BlinkWillOccurEvent += blinkWillOccurEventHandler;
			blinkCommand.BlinkDidOccurEvent += blinkDidOccurEventHandler;
		}
	}

	private void OnDisable ()
	{
		ArenaBlinkCommand blinkCommand = GetComponent<ArenaBlinkCommand>();
		if ( blinkCommand != null )
		{
			blinkCommand.BlinkWillOccurEvent -= blinkWillOccurEventHandler;
			blinkCommand.BlinkDidOccurEvent -= blinkDidOccurEventHandler;
		}
	}
	
	#endregion
	#region Private Methods

	private void spawnFragBomb ( Vector3 position, GameObject targetObject )
	{
		GameObject instantiatedFragBomb = Instantiate( fragBombPrefab, position, Quaternion.identity ) as GameObject;
		BulletController bulletController = instantiatedFragBomb.GetComponent<BulletController>();
		bulletController.origin = BulletController.BulletOrigin.Enemy;
		bulletController.homingTarget = targetObject;
		// Straight line from spawn spot to ship. For example, a bomb at (1,0,0) with the ship at
		// (4,0,0) starts along (3,0,0).
		bulletController.initialVector = targetObject.transform.position - position;		// Set initial vector just in case.
	}
	
	private void blinkWillOccurEventHandler ()
	{
		spawnPosition = transform.position;
	}
	
	private void blinkDidOccurEventHandler ()
	{
		GameObject ship = GameObject.FindWithTag( "Ship" );
		if ( ship.NotNullAndActive() )
		{
			foreach ( Transform fragBombSpawnPoint in fragBombSpawnPoints )
			{
				spawnFragBomb( spawnPosition + (fragBombSpawnPoint.localPosition * transform.localScale.x), ship );
			}
		}
	}

	#endregion
}
