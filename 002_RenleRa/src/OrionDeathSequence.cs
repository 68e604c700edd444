/*
 * Plays Orion's final defeat as a coroutine. It takes over the camera and player input, freezes
 * both halves, and plays spasms and explosions on the top half. It then removes the halves, their
 * terrain and their leftover bullets, and grows and fades in a constellation where the top half
 * stood. After panning back to the ship it spawns a victory gear pod. Camera following, input and
 * the HUD camera are restored, and completionHandler is invoked, only when that pod's sequence
 * calls back.
 */
using UnityEngine;
using System.Collections;

public class OrionDeathSequence : MonoBehaviour {

	public GameObject gearPodPrefab;
	public GameObject constellationPrefab;
	
	static readonly float PanTime = 1.3f;
	static readonly float DeathSpasmsWaitTime = 2f;
	static readonly float ExplosionsWaitTime = 1.5f;
	static readonly Vector3 InitialConstellationScale = Vector3.one * 0.01f;
	static readonly float ScaleUpTime = 1.5f;
	static readonly float FadeInConstellationOutlineTime = 2.5f;
	static readonly float PanBackToShipWaitTime = 1f;
	static readonly float ConstellationYOffset = 25f;
	/// <summary>
	/// Infinite drag, together with the zeroed velocities below, keeps both halves from drifting
	/// while the spasm animation and explosions play.
	/// </summary>
	static readonly float DeathDrag = float.PositiveInfinity;
	static readonly float GearPodWaitTime = 1f;

	public void StartSequence(GameObject orionTop, GameObject orionBottom, GameObject terrainContainer,
	                          System.Action explosionOccurredAction, System.Action completionHandler) {
		StartCoroutine(deathSequence(orionTop, orionBottom, terrainContainer, explosionOccurredAction, completionHandler));
	}

	IEnumerator deathSequence (GameObject orionTop, GameObject orionBottom, GameObject terrainContainer,
	                           System.Action explosionOccurredAction, System.Action completionHandler) {

		// Records whether this sequence turned the HUD camera off, so the end re-enables it only
		// in that case.
		bool hudCameraDisabled = false;
		if (WorldMapController.SharedSceneInstance.visibleInAnyForm) {
			GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = false;
			hudCameraDisabled = true;
		}

		Controls.playerInputEnabled = false;

		CameraFollow cameraFollow = GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>();
		// Decremented here and incremented only inside the gear pod callback, so the two must stay
		// paired.
		cameraFollow.following--;

		orionTop.GetComponent<OrionArmourHandler>().CancelInvulnerability();
		orionTop.GetComponent<OrionAttackerController>().CancelRunningAttackSequences();
		orionTop.GetComponent<OrionAttackerController>().attackPattern.enabled = false;
		if (orionBottom.GetComponent<OrionBottomKickCommand>().running) {
			orionBottom.GetComponent<OrionBottomKickCommand>().Cancel();
		}
		orionBottom.GetComponent<EnemyController>().attackBehaviour.enabled = false;

		Rigidbody orionTopRigidbody = orionTop.GetComponent<Rigidbody>();
		orionTopRigidbody.velocity = Vector3.zero;
		orionTopRigidbody.drag = DeathDrag;
		Rigidbody orionBottomRigidbody = orionBottom.GetComponent<Rigidbody>();
		orionBottomRigidbody.velocity = Vector3.zero;
		orionBottomRigidbody.drag = DeathDrag;

		// Cached while orionTop still exists, because the explosions and the constellation are
		// placed from this position after the object is destroyed.
		Vector3 orionTopPosition = orionTop.GetComponent<Transform>().position;
		orionTop.GetComponent<Animator>().SetBool("DeathSpasmsTop", true);
		yield return StartCoroutine(cameraFollow.PanToPosition(orionTopPosition, PanTime));
		yield return new WaitForSeconds(DeathSpasmsWaitTime);
		DeathExplosionHandler.Create(orionTop.GetComponent<StandaloneDeathExplosions>().deathExplosions,
		                             orionTopPosition, Quaternion.identity);
		yield return new WaitForSeconds(ExplosionsWaitTime);
		if (explosionOccurredAction != null) {
			explosionOccurredAction();
		}

		Destroy(orionTop);
		Destroy(orionBottom);
		Destroy(terrainContainer);

		// Removes only Orion's sun and icicle bullets from the shared bullet folder, matched by
		// cleaned name, and leaves every other bullet alone.
		foreach (Transform child in FolderManager.SharedInstance.GetFolderTransform(Folder.Bullets)) {
			string cleanName = child.GetCleanName();
			if (cleanName == "OrionSunBullet" || cleanName == "IcicleBullet") {
				Destroy(child.gameObject);
			}
		}

		// Placed ConstellationYOffset (25) units below the top half's last position; a top half at
		// y=40 puts the constellation at y=15.
		GameObject constellation = Instantiate(constellationPrefab, orionTopPosition - Vector3.up * ConstellationYOffset,
		                                       Quaternion.identity) as GameObject;
		Renderer constellationRenderer = constellation.GetComponent<Renderer>();
		Color constellationColor = constellationRenderer.material.GetColor("_TintColor");
		constellationColor.a = 0;
		constellationRenderer.material.SetColor("_TintColor", constellationColor);
		Transform starsParentTransform = constellation.GetComponent<OrionConstellationController>().starsParent.GetComponent<Transform>();
		// The prefab's authored scale becomes the target and the stars start at 0.01 scale. An
		// authored (2,2,2) eases from (0.01,0.01,0.01) up to (2,2,2) over ScaleUpTime.
		Vector3 finalScale = starsParentTransform.localScale;
		starsParentTransform.localScale = InitialConstellationScale;
		yield return StartCoroutine(
			CoroutineUtilities.UpdateBasedCoroutine(ScaleUpTime, (float elapsedTime, float deltaTime) => {
			starsParentTransform.localScale = InitialConstellationScale.Ease(finalScale, elapsedTime, ScaleUpTime, true, MathUtilities.EaseOutCubic);
		}));
		constellation.GetComponent<Animator>().SetBool("DefeatedSleep", true);
		// Starts after the scale-up has finished and the outline alpha was zeroed above.
		// constellationColor is a struct copy, so it is changed and written back with SetColor
		// each frame.
		yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(FadeInConstellationOutlineTime, (float elapsedTime, float deltaTime) => {
			constellationColor.a = MathUtilities.EaseOutCubic(elapsedTime, 0, 0.5f, FadeInConstellationOutlineTime);
			constellationRenderer.material.SetColor("_TintColor", constellationColor);
		}));

		yield return new WaitForSeconds(PanBackToShipWaitTime);

		yield return StartCoroutine(cameraFollow.PanToPosition(GameObject.FindWithTag("Ship").transform.position, PanTime));

		yield return new WaitForSeconds(GearPodWaitTime);

		GameObject gearPod = Instantiate(gearPodPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		// This callback is the only place the camera counter, input and HUD camera are restored,
		// and completionHandler runs after them.
		gearPod.GetComponent<VictoryGearPodController>().StartSequence(() => {
			cameraFollow.following++;
			Controls.playerInputEnabled = true;
			if (hudCameraDisabled) {
				GameObject.FindWithTag("HudCamera").GetComponent<Camera>().enabled = true;
			}
			if (completionHandler != null) {
				completionHandler();
			}
		});

	}

}
