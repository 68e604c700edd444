/*
 * Reacts to Orion's armour events. While Orion is vulnerable, it turns off the SunEnemyTargeter
 * colliders and, unless attacks are allowed, the attack pattern, and it turns them back on when
 * the armour returns. It also lets the armour handler cancel any attack sequence still running
 * when the armour is lost.
 */
using UnityEngine;

public class OrionAttackerController : MonoBehaviour {
	
	public BehaviourPattern attackPattern;
	public Transform behaviourCommandSequencesContainer;
	public bool allowAttacksWhileVulnerable;
	
	void OnEnable() {
		GetComponent<OrionArmourHandler>().OrionBecameVulnerableEvent += orionBecameVulnerableEventHandler;
		GetComponent<OrionArmourHandler>().OrionBecameInvulnerableEvent += orionBecameInvulnerableEventHandler;
	}
	
	void OnDisable() {
		GetComponent<OrionArmourHandler>().OrionBecameVulnerableEvent -= orionBecameVulnerableEventHandler;
		GetComponent<OrionArmourHandler>().OrionBecameInvulnerableEvent -= orionBecameInvulnerableEventHandler;
	}
	
	public void CancelRunningAttackSequences() {
		// This call skips sequences on inactive children, and only running sequences are
		// cancelled.
		BehaviourCommandSequence[] sequences = behaviourCommandSequencesContainer.GetComponentsInChildren<BehaviourCommandSequence>();
		
		foreach(BehaviourCommandSequence sequence in sequences) {
			if(sequence.running) {
				sequence.Cancel();
			}
		}
	}
	
	void orionBecameVulnerableEventHandler() {
		GetComponent<SunEnemyTargeter>().collidersEnabled = false;
		
		if(!allowAttacksWhileVulnerable) {
			attackPattern.enabled = false;
		}
	}
	
	void orionBecameInvulnerableEventHandler() {
		GetComponent<SunEnemyTargeter>().collidersEnabled = true;
		
		if(!allowAttacksWhileVulnerable) {
			attackPattern.enabled = true;
		}
	}
}
