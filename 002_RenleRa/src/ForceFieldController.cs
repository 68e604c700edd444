/*
 * Places a force field's visual under the ship contents, tints it with a per-player material, and
 * plays a hit flash with particles. Start caches the animation, renderer and tint colour; Update
 * restores the cached tint while no animation plays and forces full alpha while one does.
 * SetAllowedPlayer swaps the material and re-caches the tint that Update restores.
 */
using UnityEngine;

// This is attached to the Force Field near the cockpit in Level 1
public class ForceFieldController : MonoBehaviour {
	public PlayerNumber allowedPlayer;

	public float forceFieldPower;

	public Material playerOneForceFieldMaterial;
	public Material playerTwoForceFieldMaterial;

	public GameObject visualForceField;
	public GameObject forceFieldParticles;

	public AnimationClip hitFlash;

	private Color visualForceFieldColor;

	private GameObject ship;
	private ShipController shipController;

	private Animation visualForceFieldAnimation;
	private Renderer visualForceFieldRenderer;

	/// <summary>
	/// A GameObject tagged Ship must exist; the visual is moved under ship contents before its
	/// components are read.
	/// </summary>
	protected virtual void Start () {
		ship = GameObject.FindWithTag("Ship");
		shipController = ship.GetComponent<ShipController>();
		
		// Parent this to the ship (contents)
		Vector3 pos = visualForceField.transform.localPosition;
		visualForceField.transform.parent = shipController.shipContents.transform;
		// Keeps the visual's own offset and adds the field's local offset and its parent's, so the
		// visual lands at the same relative spot under the new parent.
		visualForceField.transform.localPosition = pos + transform.localPosition + transform.parent.localPosition;

		// Get Components
		if (visualForceField.GetComponent<Animation>() == null) {
			visualForceField.AddComponent<Animation>();
		}
		visualForceFieldAnimation = visualForceField.GetComponent<Animation>();
		visualForceFieldRenderer = visualForceField.GetComponent<Renderer>();

		// register any events the force field has
		if (hitFlash != null) {
			visualForceFieldAnimation.AddClip(hitFlash, "hitFlash");
		}

		visualForceFieldColor = visualForceFieldRenderer.material.GetColor("_TintColor"); // "_TintColor" is the shader value specifically for material color (in this case)
	}

	/// <summary>
	/// Restores the cached tint whenever no clip is playing, undoing colour changes left by the
	/// flash.
	/// </summary>
	void Update () {
		if (visualForceFieldAnimation != null && !visualForceFieldAnimation.isPlaying) {
			visualForceFieldRenderer.material.SetColor("_TintColor", visualForceFieldColor);
		} else if (visualForceFieldAnimation != null && visualForceFieldAnimation.isPlaying) {
			Color visualForceFieldColor = visualForceFieldRenderer.material.GetColor("_TintColor");
			visualForceFieldRenderer.material.SetColor("_TintColor", new Color(visualForceFieldColor.r, visualForceFieldColor.g, visualForceFieldColor.b, 1f));
		}
	}

	public void PlayHitAnimation(Vector3 hitPosition) {
		// Particles appear one unit forward of the hit point, offset from the visual's parent, and
		// stay attached to that parent.
		GameObject particles = (GameObject)Instantiate(forceFieldParticles, visualForceField.transform.parent.position + hitPosition + Vector3.forward, Quaternion.identity);
		particles.transform.parent = visualForceField.transform.parent;

		visualForceFieldAnimation.Play("hitFlash");
	}

	/// <summary>
	/// Player numbers other than Player1 and Player2 keep the current material but still refresh
	/// the cached tint.
	/// </summary>
	public void SetAllowedPlayer(PlayerNumber playerNumber) {
		allowedPlayer = playerNumber;

		if (playerNumber == PlayerNumber.Player1) {
			visualForceFieldRenderer.material = playerOneForceFieldMaterial;
		} else if (playerNumber == PlayerNumber.Player2) {
			visualForceFieldRenderer.material = playerTwoForceFieldMaterial;
		}
		visualForceFieldColor = visualForceFieldRenderer.material.GetColor("_TintColor");
	}
}
