/*
 * Switches a force field on while a player occupies the engine control station and off when they
 * leave, driven by station enter and exit events from the shared EventManager. Start caches every
 * Collider on this object, and both handlers set all of them enabled or disabled together.
 * Listeners are added in OnEnable and removed in OnDisable, so the field only reacts while this
 * component is active.
 */
using UnityEngine;

public class ForceFieldSitController : ForceFieldController {

	public GameObject[] beams;
	private Collider[] colliders;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();

		// The handlers loop over this array, so it must be filled before the first station event
		// arrives.
		colliders = GetComponents<Collider>();
	}

	// Register for events
	void OnEnable()
	{
		EventManager.SharedInstance.AddListener<PlayerEnteredStationEvent>(PlayerEnteredStationEventHandler);
		EventManager.SharedInstance.AddListener<PlayerExitedStationEvent>(PlayerExitedStationEventHandler);
	}
	
	void OnDisable()
	{
		// Deregister for events
		EventManager.SharedInstance.RemoveListener<PlayerEnteredStationEvent>(PlayerEnteredStationEventHandler);
		EventManager.SharedInstance.RemoveListener<PlayerExitedStationEvent>(PlayerExitedStationEventHandler);
	}

	// Listen for player entering or exiting a station

	private void PlayerEnteredStationEventHandler (PlayerEnteredStationEvent e) {
		// Stations with any other controlID are ignored, so only the engine station affects this
		// field.
		if (e.controlStation.GetComponent<ControlStation>().controlID == ControlID.Engine) {

			for (int i = 0; i < colliders.Length; i++) {
				colliders[i].enabled = true;
			}
			// Only beams[0] is recoloured, to white at 0.6 alpha. Because this is the
			// sharedMaterial, every renderer using that material changes colour as well.
			beams[0].GetComponent<Renderer>().sharedMaterial.SetColor("_Color", new Color(1f, 1f, 1f, .6f));
		}
	}
	
	private void PlayerExitedStationEventHandler (PlayerExitedStationEvent e) {
		if (e.controlStation.GetComponent<ControlStation>().controlID == ControlID.Engine) {

			for (int i = 0; i < colliders.Length; i++) {
				colliders[i].enabled = false;
			}
			// Fully transparent black hides the beam while the colliders are off.
			beams[0].GetComponent<Renderer>().sharedMaterial.SetColor("_Color", new Color(0f, 0f, 0f, 0f));
		}
	}
}
