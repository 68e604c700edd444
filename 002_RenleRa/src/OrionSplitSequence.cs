/*
 * Splits Orion into a top and a bottom half in one coroutine. It freezes and protects the ship,
 * hides the HUD camera, stops Orion's attacks and player input, and pans to Orion to play the
 * split audio and particles. It then spawns both halves above Orion and destroys the original.
 * While the top half drifts upward and levels out, the sequence waits. It then pans back to the
 * ship and undoes every change before passing both new halves to completionHandler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OrionSplitSequence : MonoBehaviour {

	static readonly float SplitShipDrag = float.PositiveInfinity;
	static readonly float PanTime = 1.3f;
	static readonly float PreSplittingWaitTime = 0.5f;
	static readonly float ExplosionsWaitTime = 2f;
	static readonly float PanBackToShipWaitTime = 4.2f;
	static readonly float OrionBottomOffsetY = 4;
	static readonly float OrionTopOffsetY = 31;
	static readonly float OrionTopSlowDrag = 10f;
	static readonly float DeathDrag = float.PositiveInfinity;
	static readonly float MaximumTiltRotation = 2f;
	static readonly float OrionTopTranslationOffset = 10f;
	static readonly float OrionTopTranslationDuration = 0.8f;

	public GameObject orionTopPrefab;
	public GameObject orionBottomPrefab;

	public void StartSequence(GameObject orion, IList<SphereDefiner> blinkIncludeSpheres,
	                          System.Action<GameObject, GameObject> completionHandler) {
		StartCoroutine(deathSequence(orion, blinkIncludeSpheres, completionHandler));
	}

	IEnumerator deathSequence(GameObject orion, IList<SphereDefiner> blinkIncludeSpehres,
	                          System.Action<GameObject, GameObject> completionHandler) {

		GameObject ship = GameObject.FindWithTag("Ship");
		// Holds the ship's drag so the restore step can put it back after the infinite drag set
		// below.
		float cachedShipDrag = 0f;
		if (ship.NotNullAndActive()) {
			ship.GetComponent<HealthAndDamageNew>().isInvincible = true;
			ReduceShipDragBasedOnVelocity reduceDrag;
			// Disabled for the duration and re-enabled in the restore step when the component is
			// present.
			if (ship.GetComponent<ReduceShipDragBasedOnVelocity>(out reduceDrag)) {
				reduceDrag.reduceDragEnabled = false;
			}
			ship.GetComponent<Rigidbody>().velocity = Vector3.zero;
			cachedShipDrag = ship.GetComponent<Rigidbody>().drag;
			ship.GetComponent<Rigidbody>().drag = SplitShipDrag;
		}

		bool hudCameraDisabled = false;
		if (WorldMapController.SharedSceneInstance.visibleInAnyForm) {
			GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = false;
			hudCameraDisabled = true;
		}

		orion.GetComponent<OrionArmourHandler>().CancelInvulnerability();
		orion.GetComponent<OrionAttackerController>().CancelRunningAttackSequences();

		Controls.playerInputEnabled = false;

		CameraFollow cameraFollow = GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>();
		cameraFollow.following--;

		Rigidbody orionRigidbody = orion.GetComponent<Rigidbody>();
		orionRigidbody.velocity = Vector3.zero;
		orionRigidbody.drag = DeathDrag;

		// The camera targets the focus object registered on Orion rather than Orion's own
		// transform.
		Vector3 orionCameraFocusPosition = orion.GetComponent<RegisterKillableCameraFocusTarget>().optionalFocusObject.transform.position;

		orion.GetComponent<Animator>().SetBool("PreSplitting", true);

		foreach (Transform child in FolderManager.SharedInstance.GetFolderTransform(Folder.Bullets)) {
			string cleanName = child.GetCleanName();
			if (cleanName == "OrionSunBullet" || cleanName == "IcicleBullet") {
				child.gameObject.GetComponent<BulletController>().DestroyBullet();
			}
		}

		orion.GetComponent<OrionSplitEffectsController>().PlayPreSplitAudio();
		yield return StartCoroutine(cameraFollow.PanToPosition(orionCameraFocusPosition, PanTime));
		yield return new WaitForSeconds(PreSplittingWaitTime);
		orion.GetComponent<OrionSplitEffectsController>().PlaySplitEffects();
		yield return new WaitForSeconds(ExplosionsWaitTime);
		Transform orionTransform = orion.GetComponent<Transform>();
		// Both halves take Orion's rotation and sit along its up axis: the top 31 units up, the
		// bottom 4 units up.
		GameObject orionTop = Instantiate(orionTopPrefab, orionTransform.position + orionTransform.up * OrionTopOffsetY,
		                                            orionTransform.rotation) as GameObject;
		GameObject orionBottom = Instantiate(orionBottomPrefab, orionTransform.position + orionTransform.up * OrionBottomOffsetY,
		                                               orionTransform.rotation) as GameObject;
		orionTop.GetComponent<OrionTopController>().SetBlinkProperties(blinkIncludeSpehres, orionBottom);
		orionTop.GetComponent<HealthAndDamageNew>().invincible = true;
		WalkerMovementCommand walkerMovementCommand = orionBottom.GetComponent<WalkerMovementCommand>();
		// The falling rotation limit is read now and written back after the wait, so any change to
		// it in between is undone.
		float fallingRotation = walkerMovementCommand.maxFallingRotationDegrees;

		Rigidbody orionTopRigidbody = orionTop.GetComponent<Rigidbody>();
		float orionTopInitialDrag = orionTopRigidbody.drag;
		// Raised drag while the top half is driven by MovePosition; the original value is restored
		// after the wait.
		orionTopRigidbody.drag = OrionTopSlowDrag;
		Vector3 orionTopInitialPosition = orionTop.transform.position;
		Vector3 orionTopDestinationPosition = orionTop.transform.position + (orionTop.transform.up * OrionTopTranslationOffset);
		// Slides the top half 10 units along its up axis over 0.8 s; at elapsedTime 0.4 the lerp
		// factor is 0.5, placing it 5 units up. This is not awaited, so it runs alongside the wait
		// below, as does the tilt coroutine.
		StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(OrionTopTranslationDuration,
		               (float elapsedTime, float deltaTime) => {
			orionTopRigidbody.MovePosition(Vector3.Lerp(orionTopInitialPosition, orionTopDestinationPosition,
			                                            elapsedTime / OrionTopTranslationDuration));
		}));
		StartCoroutine(orionTiltSequence(orionTop));

		// Orion is destroyed only after both halves exist and every value needed from it has been
		// read.
		Destroy(orion);

		yield return new WaitForSeconds(PanBackToShipWaitTime);

		orionTopRigidbody.drag = orionTopInitialDrag;
		walkerMovementCommand.maxFallingRotationDegrees = fallingRotation;
		// The ship is searched for again by tag. The pan is skipped when none is found, while the
		// other restores still run.
		GameObject panBackShip = GameObject.FindWithTag("Ship");
		if (panBackShip != null) {
			yield return StartCoroutine(cameraFollow.PanToPosition(panBackShip.transform.position, PanTime));
		}
		cameraFollow.following++;
		Controls.playerInputEnabled = true;
		orionTop.GetComponent<OrionAttackerController>().attackPattern.enabled = true;
		orionTop.GetComponent<HealthAndDamageNew>().invincible = false;
		orionBottom.GetComponent<OrionFastRunController>().enabled = true;
		if (hudCameraDisabled) {
			GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = true;
		}
		if (ship.NotNullAndActive()) {
			ship.GetComponent<HealthAndDamageNew>().isInvincible = false;
			ship.GetComponent<Rigidbody>().drag = cachedShipDrag;
			ReduceShipDragBasedOnVelocity reduceDrag;
			if (ship.GetComponent<ReduceShipDragBasedOnVelocity>(out reduceDrag)) {
				reduceDrag.reduceDragEnabled = true;
			}
		}
		if (completionHandler != null) {
			completionHandler(orionTop, orionBottom);
		}

	}

	/// <summary>
	/// Rotates the top half toward identity by at most MaximumTiltRotation (2) degrees per frame,
	/// so a 30 degree tilt takes 15 frames. velocityTilt is held at 0 until the rotation matches
	/// and is then restored.
	/// </summary>
	IEnumerator orionTiltSequence(GameObject orionTop) {
		EnemyController enemyController = orionTop.GetComponent<EnemyController>();
		float cachedVelocityTilt = enemyController.velocityTilt;
		enemyController.velocityTilt = 0f;
		Transform transform = orionTop.GetComponent<Transform>();
		while (transform.rotation != Quaternion.identity) {
			yield return null;
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity, MaximumTiltRotation);
		}
		enemyController.velocityTilt = cachedVelocityTilt;
	}

}
