/*
 * Holds per-stream emission settings read by JetStreamUpdater and destroys its own object a delay
 * after StartDestoryTimer is called.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class JetStreamController : MonoBehaviour {
	public Axis watchAxis;
	public bool negativeVelocityEmission;
	public float minEmissionRate;
	public float emissionRateVelocityMultiplier = 3;
	public float maxEmissionRate = 15;

	public void StartDestoryTimer() {
		// Waiting the particle start lifetime lets particles already emitted finish before
		// removal.
		StartCoroutine(destroyTimer(GetComponent<ParticleSystem>().startLifetime));
	}

	private IEnumerator destroyTimer(float delay) {
		yield return new WaitForSeconds(delay);
		Destroy(gameObject);
	}
}
