/*
 * Plays a boss defeat as one coroutine: the death sound spawns at the planet and the camera pans
 * there, then the boss's explosions are handed to a separate handler object before the boss is
 * destroyed, and the camera pans back to the ship. Camera following is decremented at the start
 * and incremented at the end, so the two must stay paired on every path.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Cetus's defeat: pans to its planet, blows Cetus up, pans back to the ship and gives control back
/// before the completion handler opens the exit.
/// </summary>
public class CetusDeathSequence : MonoBehaviour
{
	public GameObject audioDeathPrefab;

	private static readonly float PanTime = 1.3f;
	private static readonly float DeathSpasmsWaitTime = 1f;
	private static readonly float ExplosionsWaitTime = 1.5f;

	public void StartSequence(GameObject cetus, GameObject planet, Action completionHandler)
	{
		StartCoroutine(deathSequence(cetus, planet, completionHandler));
	}

	private IEnumerator deathSequence(GameObject cetus, GameObject planet, Action completionHandler)
	{
		CameraFollow cameraFollow = GameObject.FindWithTag("CameraMount").GetComponent<CameraFollow>();
		cameraFollow.following--;

		Vector3 planetPosition = planet.transform.position;
		Instantiate(audioDeathPrefab, planetPosition, Quaternion.identity);

		yield return StartCoroutine(cameraFollow.PanToPosition(planetPosition, PanTime, null));
		yield return new WaitForSeconds(DeathSpasmsWaitTime);

		// The explosions are optional, and the handler is created before Destroy so they still go
		// off once the boss is gone.
		StandaloneDeathExplosions explosions = cetus.GetComponent<StandaloneDeathExplosions>();
		if (explosions != null)
			DeathExplosionHandler.Create(explosions.deathExplosions, cetus.GetComponent<CetusController>().headTransform.position, Quaternion.identity);
		Destroy(cetus);

		yield return new WaitForSeconds(ExplosionsWaitTime);

		yield return StartCoroutine(cameraFollow.PanToPosition(GameObject.FindWithTag("Ship").transform.position, PanTime, null));

		cameraFollow.following++;
		Controls.playerInputEnabled = true;

		// Runs only after the camera has returned and player input is enabled again.
		completionHandler();
	}
}
