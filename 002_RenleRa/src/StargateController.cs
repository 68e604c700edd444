/*
 * Spins a stargate and teleports the ship to its paired destination gate. While the gate is
 * visible or teleporting, each frame spins its planes and frame faster as the ship nears, and the
 * loop pitch rises from lowPitch toward highPitch. Crossing teleportThreshold starts the teleport
 * coroutine, which pulls the ship to the center, hides it, moves it and reveals it at the
 * destination. It also marks the destination fired so that gate does not send the ship straight
 * back. A fired gate resets, with flickering lights, once the ship is beyond its speedUpThreshold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StargateController : MonoBehaviour {

	// Distance from stargate that starts speeding it up
	public float speedUpThreshold;
	// Distance from stargate that triggers the teleporting procedure
	public float teleportThreshold;

	public GameObject warpPlane;
	public GameObject warpPlane2;
    public GameObject frameOuter;
	public GameObject frameInner;
	public Renderer[] lightsRenderers;

	// Amount to rotate each frame at minimum rotation speed (before acceleration)
	public float minRotationSpeed;
	// Amount to accelerate by
	public float extraRotationSpeed;
	// Amount to spin warpPlane when in teleporting mode
	public float teleportingRotationSpeed;
	// Duration of warping out
	public float warpOutDuration;
	// Time to pan camera
	public float cameraPanDuration;
	// Duration of warping in
	public float warpInDuration;
	public float warpSuctionForce;

	public GameObject mapIconPlane;

    public ParticleSystem particles;
    public Material stargateAltMaterial;
    public Material lightsAltMaterial;

    // Used to make frameInner and frameOuter rotate at slightly different speeds
    public float frameOuterRotationFactor;
    public float frameInnerRotationFactor;
    public float warpPlane2RotationFactor;
    public float mapIconRotationSpeed;

    // Speed of particles before fired
    public float particleSlowSpeed;
    // Speed of particles after fired
    public float particleFastSpeed;

    // Time between fired and when lights come on again
    public float lightActivationDelay;
    // Time between light switching on and off fast
    public float lightFlickerDelay;

    public AudioSource audioLoop;
    public AudioSource audioAppear;
    public AudioSource audioDisappear;
    public AudioSource audioLightsOn;
    public float audioReappearDelay;

    public float lowPitch;
    public float highPitch;

    // Materials that need color updated to the theme
    public Material[] terrainColouredMaterials;

    public float shipCenteringForce;

	/// <summary>
	/// Must be set before the ship reaches teleportThreshold, because teleportOutShip reads it and
	/// its StargateController.
	/// </summary>
	public GameObject destinationStargate{ get; set; }
	/// <summary>
	/// Stays true from a teleport until the ship leaves speedUpThreshold, which blocks a second
	/// teleport in between.
	/// </summary>
	public bool fired{ get; set; }
    /// <summary>
    /// isTeleporting keeps Update spinning while off screen; applyingForce turns on the pull in
    /// FixedUpdate.
    /// </summary>
    private bool isTeleporting = false;
    private bool applyingForce = false;

	private ScreenVisibility screenVisibility;
	private GameObject ship;
    private Rigidbody shipRigidbody;

	private void Awake() {
		screenVisibility = GetComponent<ScreenVisibility>();
	}

	private void Start() {
		ship = GameObject.FindWithTag("Ship");
        shipRigidbody = ship.GetComponent<Rigidbody>();

        foreach(var material in terrainColouredMaterials) {
            // Sets _Color on the Material objects themselves, so every renderer that shares them
            // changes color.
            material.SetColor("_Color", GameObject.FindWithTag("LevelDetails").GetComponent<ThemeController>().altTerrainColors.bgTerrainColor);
        }
	}

	private void Update() {
		if (screenVisibility.visible || isTeleporting) {

			float rotationAmount = minRotationSpeed * Time.deltaTime;
			float shipDistance = Vector3.Magnitude(ship.transform.position - this.transform.position);

			if (isTeleporting) {
				rotationAmount = rotationAmount + (teleportingRotationSpeed * Time.deltaTime);
			    audioLoop.pitch = highPitch;
			}
			// Checked in order: an unfired gate within teleportThreshold fires instead of ramping,
			// and a fired gate skips both until it resets.
			if (shipDistance < teleportThreshold && !fired) {
				StartCoroutine (teleportOutShip());
				fired = true;
				rotationAmount = rotationAmount + (extraRotationSpeed * Time.deltaTime);
			} else if (shipDistance < speedUpThreshold && !fired) {
				// The ramp is linear in distance. For example, with speedUpThreshold 20,
				// teleportThreshold 5 and the ship at 10, the factor is 10/15 = 2/3. That adds two
				// thirds of extraRotationSpeed and sets the pitch two thirds of the way to
				// highPitch.
				rotationAmount = rotationAmount + (((speedUpThreshold - shipDistance) / (speedUpThreshold - teleportThreshold)) * extraRotationSpeed * Time.deltaTime);
                audioLoop.pitch = lowPitch + (((speedUpThreshold - shipDistance) / (speedUpThreshold - teleportThreshold)) * (highPitch - lowPitch));
			} else if (shipDistance > speedUpThreshold && fired) {
				fired = false;
				foreach (var lights in lightsRenderers) {
					StartCoroutine (flickerLightOn (lights));
				}
                audioLightsOn.Play();
                audioLoop.pitch = lowPitch;
			}

			warpPlane.transform.Rotate(0f, 0f, rotationAmount);
            frameOuter.transform.Rotate(0f, 0f, rotationAmount * frameOuterRotationFactor);
			frameInner.transform.Rotate(0f, 0f, rotationAmount * frameInnerRotationFactor);

            warpPlane2.transform.Rotate(0f, 0f, rotationAmount * warpPlane2RotationFactor);
		}
        // Uses unscaled time outside the visibility check, so the map icon keeps turning off
        // screen and under any timeScale.
        mapIconPlane.transform.Rotate(0f, 0f, mapIconRotationSpeed * Time.unscaledDeltaTime);
	}

    private void FixedUpdate() {
        if (applyingForce && GameObjectUtilities.NotNullAndActive(ship)) { 
            // The vector is not normalized, so the pull grows with distance;
            // ForceMode.Acceleration makes it independent of ship mass.
            Vector3 direction = (transform.position - ship.transform.position).XY();
            shipRigidbody.AddForce(direction * shipCenteringForce, ForceMode.Acceleration);
        }
    }

	public void UseAltMaterial() {
        warpPlane.GetComponent<Renderer>().material = stargateAltMaterial;
        warpPlane2.GetComponent<Renderer>().material = stargateAltMaterial;
        mapIconPlane.GetComponent<Renderer>().material = stargateAltMaterial;
		foreach (var lightsRenderer in lightsRenderers) {
			lightsRenderer.material = lightsAltMaterial;
		}
	}

	/// <summary>
	/// Turns the renderer on and off across four lightFlickerDelay waits and ends enabled; a 0.1
	/// delay flickers for 0.4 seconds.
	/// </summary>
	IEnumerator flickerLightOn(Renderer light) {
		light.enabled = true;
		yield return new WaitForSeconds (lightFlickerDelay);
		light.enabled = false;
		yield return new WaitForSeconds (lightFlickerDelay);
		light.enabled = true;
		yield return new WaitForSeconds (lightFlickerDelay);
		light.enabled = false;
		yield return new WaitForSeconds (lightFlickerDelay);	
		light.enabled = true;
	}

	IEnumerator teleportOutShip () {
        // With no active ship the coroutine ends at once and fired stays set.
        if (GameObjectUtilities.NotNullAndActive(ship)) {
		    EventManager.SharedInstance.Raise(new ShipEnteredStargateEvent());
		    ship.GetComponent<HealthAndDamageNew>().isInvincible = true;
		    ship.GetComponent<Animator>().SetTrigger("ShipStargateDisappear");
		    isTeleporting = true;
            applyingForce = true;
			Controls.playerInputEnabled = false;
            particles.startSpeed = particleFastSpeed;
            audioDisappear.Play();

		    yield return new WaitForSeconds (warpOutDuration);
    
		    ship.GetComponent<WarpInOut>().HideObject();
		    // The ship lands at distance zero from the destination gate, so that gate is marked
		    // fired below to keep it from teleporting the ship again.
		    ship.transform.position = destinationStargate.transform.position;
            applyingForce = false;
            // Clears the velocity built up by the pull, so the ship arrives at rest.
            shipRigidbody.velocity = Vector3.zero;
		    destinationStargate.GetComponent<StargateController>().fired = true;
            destinationStargate.GetComponent<StargateController>().audioLoop.pitch = lowPitch;

		    // The camera pan is split in half: the destination's lights go off after the first
		    // half, and the ship reappears after the second.
		    yield return new WaitForSeconds (cameraPanDuration / 2f);

		    foreach (var lights in destinationStargate.GetComponent<StargateController>().lightsRenderers) {
			    lights.enabled = false;
		    }

            particles.startSpeed = particleSlowSpeed;

            destinationStargate.GetComponent<StargateController>().audioAppear.PlayDelayed(audioReappearDelay);

            yield return new WaitForSeconds (cameraPanDuration / 2f);

		    ship.GetComponent<Animator>().SetTrigger("ShipWarpAppear");
		    ship.GetComponent<WarpInOut>().UnhideObject();
    
		    yield return new WaitForSeconds (warpInDuration);	    
		    // Vulnerability and input return only after warpInDuration.
		    isTeleporting = false;
		    ship.GetComponent<HealthAndDamageNew>().isInvincible = false;
			Controls.playerInputEnabled = true;
        }
	}
}
