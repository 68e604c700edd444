/*
 * DigOut hides a walker and pauses its patterns and collider, then waits the given delay. It then
 * plays the dig-out animation with particles, and after the 1.6 s animation time it restores
 * collisions and behaviour.
 */
using UnityEngine;
using System.Collections;

public class WalkerDigOut : MonoBehaviour {
	
	public BehaviourPattern movementPattern;
	public BehaviourPattern attackPattern;
	public GameObject diggingOutParticlesPrefab;
	
	private static readonly string DigOutAnimationTrigger = "DiggingOut";
	private static readonly float DigOutAnimationLength = 1.6f;
	
	public void DigOut(float appearanceDelay) {
		StartCoroutine(digOutCoroutine(appearanceDelay));
	}
	
	private IEnumerator digOutCoroutine(float appearanceDelay) {
		// Either pattern may be unassigned; null ones are skipped both here and when re-enabling.
		if(movementPattern != null) {
			movementPattern.enabled = false;
		}
		
		if(attackPattern != null) {
			attackPattern.enabled = false;
		}
		
		GetComponent<Collider>().enabled = false;
		GetComponent<Renderer>().enabled = false;
		
		yield return new WaitForSeconds(appearanceDelay);
		
		Instantiate(diggingOutParticlesPrefab, transform.position + (transform.forward * 5f), transform.rotation);
		
		GetComponent<Animator>().SetTrigger(DigOutAnimationTrigger);
		GetComponent<Renderer>().enabled = true;
		
		yield return new WaitForSeconds(DigOutAnimationLength);
		
		// The collider stays off until the animation time has passed, so the walker cannot be hit
		// while emerging.
		GetComponent<Collider>().enabled = true;
		
		if(movementPattern != null) {
			movementPattern.enabled = true;
		}
		
		if(attackPattern != null) {
			attackPattern.enabled = true;
		}
	}
	
}
