/*
 * Launches a physics object with random spin, then chains two timers: the end of the lifespan
 * timer starts the near-death timer and the flashing, and the end of the near-death timer destroys
 * the object.
 */
using UnityEngine;

public class CaltropController : MonoBehaviour {

    public float initialForce;
    public float initialRotation;
    public float rotate3dFactor;

    public CoroutineTimer lifespanTimer;
    public CoroutineTimer nearDeathTimer;
    public CoroutineTimer flashTimer;


	// Use this for initialization
	void Start () {
        GetComponent<Rigidbody>().AddForce(transform.up * initialForce, ForceMode.VelocityChange);
        // The X and Y spin are drawn between initialRotation scaled by half and by rotate3dFactor,
        // and initialRotation itself. The Z spin leaves rotate3dFactor out.
        GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(initialRotation * 0.5f * rotate3dFactor, initialRotation), Random.Range(initialRotation * 0.5f * rotate3dFactor, initialRotation), Random.Range(initialRotation * 0.5f, initialRotation)), ForceMode.VelocityChange);

        lifespanTimer.Start(gameObject,beginFlashing);
	}

    void beginFlashing()
    {
        nearDeathTimer.Start(gameObject,die);
        GetComponent<Renderer>().Flash(this);
    }

    void die()
    {
        Destroy(gameObject);
    }
}
