using UnityEngine;

/// <summary>
/// Hides or shows a station and the visuals of its current module in one place, and takes away or
/// restores AI access to match.
/// </summary>
public class HideStation : MonoBehaviour {
	public bool hidden { get; set; }

	public Collider stationCollider;
	public Renderer[] stationRenderers;
	public GameObject sparklesPrefab;
	private ControlStation controlStation;

	/// <summary>
	/// Cached in Awake so Hide or Show called from another object's Start finds it set.
	/// </summary>
	void Awake () {
		controlStation = GetComponent<ControlStation>();
	}

	// Disables the visuals and interactivity of the station
	public void Hide () {
		// Disable self
		stationCollider.enabled = false;
		foreach (Renderer renderer in stationRenderers) {
			renderer.enabled = false;
		}

		// Disable the visuals of the module
		// The "effectiveness" of the state should be "set" by the module
		// however by disabling the visuals here, the visuals are all in one place
		
		ToggleRenderers toggleRenderers = controlStation.currentModule.GetComponent<ToggleRenderers>();
		if (toggleRenderers != null) {
			toggleRenderers.renderersEnabled = false;
		}
		
		ToggleParticleSystems toggleParticleSystems = controlStation.currentModule.GetComponent<ToggleParticleSystems>();
		if (toggleParticleSystems != null) {
			toggleParticleSystems.particleSystemsEnabled = false;
		}

		ToggleGameObjects toggleGameObjects = controlStation.currentModule.GetComponent<ToggleGameObjects>();
		if (toggleGameObjects != null) {
			toggleGameObjects.gameObjectsEnabled = false;
		}

		// With the station hidden, the AI is barred from using it.
		controlStation.aiAccess = PlayerNumber.PlayerNone;

		hidden = true;

	}

	// Enables the visuals and interactivity of the station
	public void Show (bool showSparkles) {
		// Enable self
		stationCollider.enabled = true;
		foreach (Renderer renderer in stationRenderers) {
			renderer.enabled = true;
		}

		// Enable the visuals of the module
		// The "effectiveness" of the state should be "set" by the module
		// however by enabling the visuals here, the visuals are all in one place
		
		ToggleRenderers toggleRenderers = controlStation.currentModule.GetComponent<ToggleRenderers>();
		if (toggleRenderers != null) {
			toggleRenderers.renderersEnabled = true;
		}
		
		ToggleParticleSystems toggleParticleSystems = controlStation.currentModule.GetComponent<ToggleParticleSystems>();
		if (toggleParticleSystems != null) {
			toggleParticleSystems.particleSystemsEnabled = true;
		}
		
		ToggleGameObjects toggleGameObjects = controlStation.currentModule.GetComponent<ToggleGameObjects>();
		if (toggleGameObjects != null) {
			toggleGameObjects.gameObjectsEnabled = true;
		}

		if (showSparkles) {
			// Sparkles spawn at the controls plane and are not parented, so they stay where the
			// station was shown.
			Instantiate(sparklesPrefab, GetComponent<ControlStation>().controlsPlane.GetComponent<Transform>().position, Quaternion.identity);
		}
		
		// Restores the configured default rather than the value held before Hide.
		controlStation.aiAccess = controlStation.aiDefaultAccess;

		hidden = false;
	}
}
