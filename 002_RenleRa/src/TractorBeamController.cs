using UnityEngine;

/*!
\brief Controls behaviour of a wormhole engine's tractor beam.
*/
public class TractorBeamController : MonoBehaviour 
{
	public GameObject tractorBeamBase;	/*!< The tractor beam emitter part of the tractor beam */
	public GameObject tractorBeamTip;	/*!< The tractor beam's tip that is pulled towards the wormhole engine */
	public GameObject geo;				/*!< The geo object with the tractor beam's color */
	public float force;					/*!< The force applied to the ship */
	public float pullRadius = 40f;		/*!< The radius of the gravity field */
	public float triggerRadius = 60f;	/*!< The radius of the activation field */
	
	private GameObject ship;			/*!< The ship */
	private bool tractorBeamOn = false;	/*!< Whether or not the tractor beam is on */

	/*!
	\brief Hides the tractor beam geo, and finds the ship.

	Starts off with the tractor beam geo off (can't just set it to be inactive in the editor as that would disable the script).
	*/
	void Start ()
	{
		this.ship = GameObject.FindWithTag("Ship");
		this.geo.GetComponent<Renderer>().enabled = false;
	}

	/*!
	\brief Sets the tractor beam tip's position, and toggles the tractor beam geo on.

	Moves the tractor beam's tip to the ship's posiiton, and turns on the beam when the ship enters the activation field.
	*/
	void Update ()
	{
    	// The tip follows the ship every frame, even before the beam is on, so the beam always
    	// spans from base to ship once shown.
    	this.tractorBeamTip.transform.position = this.ship.transform.position;

    	// Turn on tractor beam geo when the ship enters the activation field
    	if (this.tractorBeamOn == false && 
    		(this.ship.transform.position - this.transform.position).sqrMagnitude < this.triggerRadius * this.triggerRadius)
    	{
    		this.geo.GetComponent<Renderer>().enabled = true;
    		// The flag latches: nothing here ever turns the beam off again.
    		this.tractorBeamOn = true;
    	}
	}

	/*!
	\brief Adds a force to the ship based on its position and the tractor beam's position.
	*/
	void FixedUpdate ()
	{
		// Add force if ship is in deadzone
    	if (this.tractorBeamOn && 
    		(this.ship.transform.position - this.transform.position).sqrMagnitude > this.pullRadius * this.pullRadius)
    	{
    		// VelocityChange ignores mass; scaling by Time.deltaTime makes force a speed change
    		// per second rather than per step.
    		this.ship.GetComponent<Rigidbody>().AddForce(
    			Vector3.Normalize(this.transform.position - this.ship.transform.position) * this.force * Time.deltaTime,
    			ForceMode.VelocityChange);

    		// Wobble the tip
    		float scale = UnityEngine.Random.Range(.8f, 1.5f);
    		this.tractorBeamTip.transform.localScale = new Vector3(scale, scale, scale);
    	}
    	else if (this.tractorBeamOn)
    	{
    		// Inside the pull radius the tip is reset to unit scale so it does not stay at the
    		// last random wobble size.
    		this.tractorBeamTip.transform.localScale = new Vector3(1f, 1f, 1f);
    	}
	}

	/*!
	\brief Draws indicators for the fields.
	*/
    void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(this.transform.position, this.pullRadius);

		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(this.transform.position, this.triggerRadius);
	}
}
