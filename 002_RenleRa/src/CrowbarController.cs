using UnityEngine;

public class CrowbarController : ItemController 
{
	private static readonly string CrystalBounceAnimationName = "CrystalBounce";

	private static readonly float ForceScaleTimerDuration = 0.5f;

	public GameObject animationObject;
	public GameObject rejectionParticlesPrefab;
	public GameObject audioBounce;
	public GameObject crowbarPryVisualPrefab;

	/// <summary>
	/// Starts true so the first frame on the ground plays no bounce.
	/// </summary>
	private bool wasGrounded = true;
	private bool wasHeld = false;

	private bool canSocket = false;
	private GameObject station;

	protected override void Start()
	{
		base.Start();

		// scale = 1: this fixes the problem when the present sets the crystal visual to be 0 scale in a tween, and due to timings might not complete the tween causing friction when socketing the crystal
		CoroutineTimer.RunTimer(ForceScaleTimerDuration, gameObject, () =>
			{
				if (animationObject != null && animationObject.activeSelf) {
					animationObject.transform.localScale = Vector3.one;
				}
			});
	}

	void Update ()
	{
		// check state change
		if (!grounded)
		{
			wasGrounded = false;
		}
		
		if (itemState != ItemState.Held)
		{
			wasHeld = false;
		}

		// we want to wait until we are not holding the crystal to finish bouncing
		if (grounded & !wasGrounded)
		{
			if (audioBounce != null)
			{
				audioBounce.GetComponent<AudioSource>().Play();
			}
			
			// play bounce animation on ground touch
			if (animationObject != null)
			{
				animationObject.GetComponent<Animation>().Play(CrystalBounceAnimationName);
			}
			
			wasGrounded = true;
		}

		if (itemState == ItemState.Held && !wasHeld)
		{
			wasHeld = true;
		}

		// Sockets only after being dropped, once the item is idle inside a station that has
		// powerup ports.
		if (canSocket && itemState == ItemState.Idle && station != null)
		{
			socket(station);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(Tags.ControlStation) && other.GetComponent<ControlStation>().powerupProperties.HasPowerupPorts())
		{
            // Never checks that the station's ports are free; that is decided later by
            // CanSocketCrowbar.
            canSocket = true;
			station = other.gameObject;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag(Tags.ControlStation))
		{
			canSocket = false;
			station = null;
        }
    }

	// functions
	private void socket(GameObject go)
	{
		ControlStation controlStation = go.GetComponent<ControlStation>();

		// if it's at the head sockets it'll be rejected
		if (!controlStation.CanSocketCrowbar())
		{
			// particles
			if (animationObject != null)
			{
				// Particles sit a third of the way from the crowbar to the controls plane and are
				// pushed 5 units in z.
				Vector3 particlePosition = (animationObject.transform.position + 2f * controlStation.controlsPlane.transform.position) / 3f + new Vector3(0, 0, 5);
				GameObject particles = Instantiate(rejectionParticlesPrefab, particlePosition, Quaternion.identity) as GameObject;
				particles.transform.parent = controlStation.controlsPlane.transform.parent;
			}
			
			// rejections moves back towards the player with a bit of acceleration
			this.GetComponent<Rigidbody>().velocity = new Vector3((int)controlStation.stationFacing * CrystalController.RejectionPushPower,
			                                                      CrystalController.RejectionPushPower,
			                                                      this.GetComponent<Rigidbody>().velocity.z);
			
			// Stops retrying until the crowbar enters a station trigger again.
			canSocket = false;
			return;
		}
		
		controlStation.SocketCrowbar(visual.transform.rotation);
		
        Vector3 pryPos;
        if (controlStation.upgraded)
        {
            // An upgraded station places the pry visual halfway between its front and back ports.
            pryPos = (controlStation.visualFrontCrystalPortPosition + controlStation.visualBackCrystalPortPosition) / 2;
        }
        else
        {
            pryPos = controlStation.visualFrontCrystalPortPosition;
        }

        GameObject crowbarpryVisual = Instantiate(crowbarPryVisualPrefab, pryPos,
                                                  visual.transform.rotation) as GameObject;
        crowbarpryVisual.transform.parent = visual.transform.parent;

        // The pry visual replaces the crowbar, so both its visual and the item are destroyed.
        Destroy();
    }
    
    public void Destroy()
	{
        Destroy(visual);
        Destroy(gameObject);
	}
}
