/*
 * Runs King Cepheus's death cutscene as a coroutine. It may hide the HUD camera, makes the ship
 * invincible and nearly immobile, takes camera and input, and cancels the boss's attacks. After
 * slowing the boss and starting its spasms and death sound, it pans to the boss and spawns
 * explosions. It then clears enemies and the boss's bullets and spawns an eyes container. Finally
 * it pans back, restores the ship and controls, and passes the container to the caller.
 */
using System;
using UnityEngine;
using System.Collections;

public class KingCepheusDeathSequence : MonoBehaviour
{
	#region Inspector Variables
	
	public GameObject			audioDeathPrefab;
	public GameObject			kingCepheusEyesContainerPrefab;
	
	#endregion
	#region Member Variables

	private static readonly float PanToKingCepheusTime				= 1.30f;
	private static readonly float DeathSpasmsWaitTime				= 1.00f;
	private static readonly float ExplosionsWaitTime				= 1.50f;
	private static readonly float PanBackToShipWaitTime				= 3.50f;
	private static readonly float KingCepheusDeathDrag				= 1000f;
	private static readonly float ShipDrag							= 1000f;

	#endregion
	#region Operations

	public void StartSequence(GameObject kingCepheus, Action<GameObject> completionHandler)
	{
		StartCoroutine(deathSequence(kingCepheus, completionHandler));
	}

	private IEnumerator deathSequence(GameObject kingCepheus, Action<GameObject> completionHandler)
	{
		var hudCameraDisabled = false;
		if (WorldMapController.SharedSceneInstance.visibleInAnyForm)
		{
			GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = false;
			hudCameraDisabled = true;
		}
		
		var ship					= GameObject.FindWithTag("Ship");
		// The drag is cached only if the ship exists and is active, and it is restored under the
		// same check at the end.
		var cachedShipDrag			= 0f;
		if (GameObjectUtilities.NotNullAndActive(ship))
		{
			ship.GetComponent<HealthAndDamageNew>().isInvincible	= true;
			cachedShipDrag			= ship.GetComponent<Rigidbody>().drag;
			ship.GetComponent<Rigidbody>().drag				= ShipDrag;
		}

		Controls.playerInputEnabled = false;
		var cameraFollow			= GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>();
		cameraFollow.following--;
		
		var cepheusController		= kingCepheus.GetComponent<KingCepheusController>();
		cepheusController.CancelRunningAttackSequences();
		
		kingCepheus.GetComponent<Rigidbody>().drag = KingCepheusDeathDrag;
		
		// The boss and eye positions are captured now, before the Enemies folder is cleared, and
		// later place the explosions and the eyes.
		var kingCepheusPosition			= kingCepheus.GetComponent<Transform>().position;
		var leftEyePosition				= cepheusController.leftEyeBoneTransform.position;
		var rightEyePosition			= cepheusController.rightEyeBoneTransform.position;
		
		kingCepheus.GetComponent<Animator>().SetBool("DeathSpasms", true);
		
		Instantiate(audioDeathPrefab, kingCepheusPosition, Quaternion.identity);
		
		// Yielding on StartCoroutine waits until the pan has finished.
		yield return StartCoroutine(cameraFollow.PanToPosition(kingCepheusPosition, PanToKingCepheusTime, null));
		
		yield return new WaitForSeconds(DeathSpasmsWaitTime);
		DeathExplosionHandler.Create(kingCepheus.GetComponent<StandaloneDeathExplosions>().deathExplosions,
			kingCepheusPosition, Quaternion.identity);
		
		yield return new WaitForSeconds(ExplosionsWaitTime);

		foreach (Transform child in FolderManager.SharedInstance.GetFolderTransform(Folder.Enemies))
		{
			Destroy(child.gameObject);
		}
		
		// Only bullets whose clean names match these three are removed. Other bullets stay.
		foreach (Transform child in FolderManager.SharedInstance.GetFolderTransform(Folder.Bullets))
		{
			var name	= child.GetCleanName();
			if (name == "SoccerBall" || name == "EnergyMissile" || name == "ChainBullet")
			{
				Destroy(child.gameObject);
			}
		}
		
		// The container sits at the origin, and its Setup gets the world eye positions saved
		// earlier.
		var kingCepheusEyesContainer	= Instantiate(kingCepheusEyesContainerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		kingCepheusEyesContainer.GetComponent<KingCepheusEyesContainerController>().Setup(leftEyePosition, rightEyePosition);
		
		yield return new WaitForSeconds(PanBackToShipWaitTime);
		
		// The ship is looked up again by tag for the pan back, which reuses the pan-in time.
		yield return StartCoroutine(cameraFollow.PanToPosition(GameObject.FindWithTag("Ship").transform.position,
			PanToKingCepheusTime, null));
		cameraFollow.following++;
		Controls.playerInputEnabled = true;
		if (hudCameraDisabled)
		{
			GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = true;
		}

		if (GameObjectUtilities.NotNullAndActive(ship))
		{
			ship.GetComponent<HealthAndDamageNew>().isInvincible			= false;
			ship.GetComponent<Rigidbody>().drag								= cachedShipDrag;
		}
		
		if (completionHandler != null)
		{
			completionHandler(kingCepheusEyesContainer);
		}
	}

	#endregion
}
