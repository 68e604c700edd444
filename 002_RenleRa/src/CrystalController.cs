using UnityEngine;

/// <summary>
/// Moves the Crystal powerup falling through the ship and socketing it when appropriate
/// </summary>
public class CrystalController : ItemController {

	/// <summary>
	/// Speed applied on both axes when a rejected crystal is launched: sideways by station facing,
	/// and upward.
	/// </summary>
	public static readonly float RejectionPushPower = 4f;
	private static readonly string CrystalBounceAnimationName = "CrystalBounce";
	private static readonly string CrystalSocketRightAnimationName = "CrystalSocketRight";
	private static readonly string CrystalSocketLeftAnimationName = "CrystalSocketLeft";
	private static readonly string CrystalSocketSecondaryRightAnimationName = "CrystalSocketSecondaryRight";
	private static readonly string CrystalSocketSecondaryLeftAnimationName = "CrystalSocketSecondaryLeft";
	private static readonly string CrystalTrembleAnimationName = "CrystalTremble";

    private static readonly float ForceScaleTimerDuration = 0.5f;

	//In Unity Inspector
	public CrystalType crystalType; //the type of crystal
	public GameObject animationObject;
	public GameObject shineParticles;
	public GameObject socketSparklesPrefab;
	public GameObject deviceSparklesPrefab;
	public GameObject shieldSparklesPrefab;
	public GameObject rejectionParticlesPrefab;
	public GameObject shatterParticlesPrefab;
	public GameObject audioBounce;

	//Private	
	private bool wasHeld;
	private bool canSocket;
	private bool socketingDisabled;
	private bool wasGrounded = true;
	private GameObject station;

	protected override void Start() {
        base.Start();

        // We need to insure that the crystal has returned to the default scale.
        // In some cases, if the crystal was unsocketed while 'Dancing' it keeps
        // that animation state and its scale is off.
        // In BasicTest-PopupTextFromCrystalUnsocket we create a powerup with a Crystal in it
        // and then unsocket it. If we don't add the scaling timer the scale is off.
        CoroutineTimer timer = new CoroutineTimer(ForceScaleTimerDuration);
        timer.Start(gameObject, () => {
            if (animationObject != null && animationObject.activeSelf) {
                animationObject.transform.localScale = Vector3.one;
            }
        });
    }

	// Update is called once per frame
	private void Update () {
        // We turn socketing back on once the crystal is held or touching the ground
        // this is so a player doesn't rapidly socket and unsocket a crystal while standing
        // by an empty socket.
        if (socketingDisabled) {
            if (grounded || this.itemState == ItemState.Held) {
                socketingDisabled = false;
            }
        }

		//Assure player cannot unsocket the crystal instantly by "setting" it in
		if(!grounded)
			wasGrounded = false;

		//Assures crystal cannot be socketed unless it has been picked up and dropped at least once
		if(this.itemState != ItemState.Held)
			wasHeld = false;

		// Play sound and animation when crystal hits ground
		if(grounded && !wasGrounded) {
			if(audioBounce != null)
				audioBounce.GetComponent<AudioSource>().Play ();
			if(animationObject != null)
				Bounce();	
			wasGrounded = true;
		}

		//If crystal is held, it can no longer be socketed until hitting the ground again
		if(this.itemState == ItemState.Held && !wasHeld)
			wasHeld = true;

		//If the player didn't throw the crystal away, and it is in appropriate position within the station, socket the crystal
		if(canSocket && !socketingDisabled && this.itemState == ItemState.Dropped && station != null) {
			// Only a dropped crystal sockets, so one still carried by a player never snaps into a
			// station it passes.
			socket(station);
            if (shineParticles != null)
            {
                Destroy(shineParticles);
                shineParticles = null;
            }
		}// end if we can socket and are idle

	}//end Update

	//If the crystal overlaps a control station, it can be socketed in
	private void OnTriggerEnter(Collider other) {
		// Stations without powerup ports are ignored, so canSocket is only set where a crystal
		// could fit.
		if(other.CompareTag("ControlStation") && other.GetComponent<ControlStation>().powerupProperties.HasPowerupPorts()) {
			canSocket = true;
			station = other.gameObject;
		}
	}

	private void OnTriggerExit(Collider other) {
		// Any station exit clears the target, even one that was ignored on entry.
		if(other.CompareTag("ControlStation")) {
			canSocket = false;
			station = null;
		}
	}

    /// <summary>
    /// Move the crystal into the socket and allow the station to take control
    ///</summary>
    private void socket(GameObject go) {
		ControlStation controlStation = go.GetComponent<ControlStation>();
		
		if(controlStation.CanSocketCrystal(crystalType)) {
			controlStation.SocketCrystal(gameObject);
			// Snaps the body to the front port; the visual follows it through the Socketed branch
			// of LateUpdate.
			GetComponent<Rigidbody>().MovePosition(controlStation.powerupProperties.frontCrystalPort.transform.position);
			if(animationObject != null) {
				animationObject.GetComponent<Animation>().Stop();

				// A crystal moving right plays the left socket animation and the reverse, so the
				// animation swings in from the side it came from.
				if(GetComponent<Rigidbody>().velocity.x > 0)
					animationObject.GetComponent<Animation>().Play(CrystalSocketLeftAnimationName);
				else
					animationObject.GetComponent<Animation>().Play(CrystalSocketRightAnimationName);

			}

			// Socketed state plus disabled colliders and kinematic body keep gravity and triggers
			// from moving the crystal out of the port.
			itemState = ItemState.Socketed;
			SetCollidersEnabled(false);
			SetUpdating(false);
		} else {
			//Crystal can't be socketed, play rejection particles and rocket it away

            if (animationObject != null)
            {
                // Places the rejection particles two thirds of the way from the crystal toward the
                // controls plane, pushed 5 units forward in z; e.g. crystal x 0 and plane x 3 give
                // x 2.
                Vector3 particlePosition = (animationObject.transform.position + (2f * controlStation.controlsPlane.transform.position))/3f + new Vector3(0f, 0f, 5f);
                GameObject rejectionParticles = Instantiate(rejectionParticlesPrefab, particlePosition, Quaternion.identity) as GameObject;
                rejectionParticles.transform.parent = controlStation.controlsPlane.transform.parent;
            }

			// Casting the facing enum to int picks the sideways direction; z velocity is kept so
			// the crystal stays in its depth plane.
			GetComponent<Rigidbody>().velocity = new Vector3((int)controlStation.stationFacing * RejectionPushPower, RejectionPushPower, GetComponent<Rigidbody>().velocity.z);
			// Clearing canSocket stops Update from retrying the rejected socket every frame while
			// the crystal still overlaps the station.
			canSocket = false;
		}
	}

	/// <summary>
	/// The visual is destroyed separately because Start moves it out from under this object.
	/// </summary>
	public void Shatter() {
		ShowShatterParticles();
		Destroy(visual);
		Destroy(gameObject);
	}

	public void ShowShatterParticles() {
		GameObject shatterParticles = Instantiate(shatterParticlesPrefab, visual.transform.position + new Vector3(0f, 0f, 3f), Quaternion.identity) as GameObject;
		shatterParticles.transform.parent = ship.transform;
	}

    public void PlaySecondarySocketAnimation(ControlStation.StationFacing stationFacing) {
        if (animationObject != null)
        {
            // The secondary animation is mirrored: a left-facing station plays the right variant.
            string secondarySocketAnimationName = stationFacing == ControlStation.StationFacing.Left ? CrystalSocketSecondaryRightAnimationName : CrystalSocketSecondaryLeftAnimationName;
            animationObject.GetComponent<Animation>().Play(secondarySocketAnimationName);
        }
    }

    public void Tremble()
    {
        // Unlike the socket paths, this assumes animationObject is set.
        animationObject.GetComponent<Animation>().Play(CrystalTrembleAnimationName);
    }

    public void Bounce ()
	{
		animationObject.GetComponent<Animation>().Play(CrystalBounceAnimationName);
	}

	public void Destroy() {
		Destroy(visual);
		Destroy(gameObject);
	}

    /// <summary>
    /// Used after an unsocket so a crystal falling by an empty socket does not snap straight back
    /// in; Update clears the flag once it is grounded or held.
    /// </summary>
    public void DisableSocketingUntilHeldOrGrounded()
    {
        canSocket = false;
        socketingDisabled = true;
    }
}//end class
