/*
 * Grows the object's uniform scale from startScale along an ease-out cubic curve for duration
 * seconds, then stops changing it.
 */
using UnityEngine;

public class RadialExpansion : MonoBehaviour {
	public float startScale;
	public float growthRate;
	public float duration;

	private float timer = 0f;

	void Start() {
		transform.localScale = startScale * Vector3.one;
	}

	void FixedUpdate() {
		if (timer < duration) {
			float growthFunctionAmount = MathUtilities.EaseOutCubicChange(timer, startScale, growthRate, duration);
			transform.localScale = growthFunctionAmount * Vector3.one;

			// Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
			timer += Time.deltaTime;
		}
	}
}
