/*
 * Briefly brightens the object's material when it takes positive damage. Each DamageEvent starts a
 * coroutine that multiplies _Color by 2.2, keeping alpha, for 0.08 s, restores it, then waits 0.05
 * s before another flash may start. With useCurrentMaterial the renderer's material is read fresh
 * on each access; otherwise Awake gets a material once from GetCopiedMaterial and keeps it.
 */
using System.Collections;
using UnityEngine;

public class PainFlash : MonoBehaviour {
	public bool useCurrentMaterial;
	public Renderer customPainFlashRenderer;

	private static readonly float PainFlashOnDuration = .08f;
	private static readonly float PainFlashOffDuration = .05f;
	private static readonly float colorMultiplier = 2.2f;

	// Set to false at the end of the coroutine.
	private bool painFlashRunning = false;
	private Material _material = null;
	private Renderer selfRenderer;

	void OnEnable() {
		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
	}

	void OnDisable() {
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
	}

	void Awake() {
		if (useCurrentMaterial) {
			selfRenderer = (customPainFlashRenderer != null) ? customPainFlashRenderer : GetComponent<Renderer>();
		} else {
			if (customPainFlashRenderer != null) {
				material = customPainFlashRenderer.GetCopiedMaterial();
			} else {
				material = GetComponent<Renderer>().GetCopiedMaterial();
			}
		}
	}

	private IEnumerator painFlash() {
		painFlashRunning = true;

		Color cachedColor = material.GetColor("_Color");
		// Example: color (0.4, 0.2, 0.1, 0.5) becomes (0.88, 0.44, 0.22, 0.5).
		Color flashColor = cachedColor * colorMultiplier;
		flashColor.a = cachedColor.a;
		material.SetColor("_Color", flashColor);
		yield return new WaitForSeconds(PainFlashOnDuration);
		// Restores the color cached at flash start, so any change made to _Color elsewhere during
		// the flash is overwritten.
		material.SetColor("_Color", cachedColor);
		yield return new WaitForSeconds(PainFlashOffDuration);

		// This may be changed if we ever get pain flash events that last longer than PainFlashOnDuration + PainFlashOffDuration.
		painFlashRunning = false;
	}

	private void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
		if (eventArgs.damage <= 0 || painFlashRunning) {
			return;
		}

		StartCoroutine(painFlash());
	}

	private Material material {
		get {
			if (useCurrentMaterial) {
				return selfRenderer.material;
			}
			return _material;
		}
		set {
			_material = value;
		}
	}
}
