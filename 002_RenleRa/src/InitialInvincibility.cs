/*
 * Makes the object invincible, and optionally a reflector, for the invincibility timer's duration
 * after it wakes. Separately, it hides a shield visual when the second timer fires.
 */
using UnityEngine;

public class InitialInvincibility : MonoBehaviour {
	
	public CoroutineTimer invincibilityTimer;
	public CoroutineTimer hideVisualTimer;
	public GameObject shieldVisual;
	public bool reflectorWhenInvincible;
	
	private HealthAndDamageNew healthAndDamage;
	
	void Awake() {
		healthAndDamage = GetComponent<HealthAndDamageNew>();
	
		// A zero duration leaves the health component's invincibility and reflector flags
		// untouched.
		if(invincibilityTimer.TimerDuration > 0f) {
			healthAndDamage.isInvincible = true;
			invincibilityTimer.Start(this.gameObject, () => {
				becomeVulnerable();
			});
			
			healthAndDamage.reflectionProperties.reflector = reflectorWhenInvincible;
		}
		
		if(hideVisualTimer.TimerDuration > 0f) {
			hideVisualTimer.Start(this.gameObject, () => {
				hideVisual();
			});
		}
	}
	
	void becomeVulnerable() {
		healthAndDamage.reflectionProperties.reflector = false;
		healthAndDamage.isInvincible = false;
	}
	
	void hideVisual() {
		if(shieldVisual) {
			shieldVisual.SetActive(false);
		}
	}
	
}
