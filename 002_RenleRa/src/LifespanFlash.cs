/*
 * Ends its object in two timed stages: when lifespanTimer ends, the renderer starts flashing and
 * nearDeathTimer starts, and that timer's callback destroys the object.
 */
using UnityEngine;

public class LifespanFlash : MonoBehaviour {
	public Renderer visualRenderer;

	public CoroutineTimer lifespanTimer;
	public CoroutineTimer nearDeathTimer;

	void Start () {
		lifespanTimer.Start(gameObject, beginFlashing);
	}

	void beginFlashing () {
		nearDeathTimer.Start(gameObject, die);
		visualRenderer.Flash(this);
	}

	void die () {
		Destroy(gameObject);
	}
}
