/*
 * Overrides the damage this object takes from spikeball bullets with a fixed amount per hit, set
 * separately for single and double spikeballs. While enabled it hooks the HealthAndDamageNew
 * damage event and looks for a Bullet-tagged other object carrying a SpikeballBulletIdentifier. It
 * acts only when that type's flag is on.
 */
using UnityEngine;

public class SpikeballDamageModifier : MonoBehaviour {
	public bool enableForSingle = false;
	public float singleDamagePerDamageEvent = 0.0f;
	public bool enableForDouble = false;
	public float doubleDamagePerDamageEvent = 0.0f;

	private HealthAndDamageNew healthAndDamage;

	void OnEnable() {
		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
	}
	
	void OnDisable() {
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
	}

	void Awake() {
		healthAndDamage = GetComponent<HealthAndDamageNew>();
	}

	void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
		if (eventArgs.other != null) {
			if (eventArgs.other.CompareTag("Bullet")) {
				SpikeballBulletIdentifier identifier = eventArgs.other.GetComponent<SpikeballBulletIdentifier>();

				if (identifier != null) {
					if (identifier.type == SpikeballBulletIdentifier.SpikeballType.Single && enableForSingle) {
						// The default damage is refunded before the configured amount is applied,
						// so 8 default damage with singleDamagePerDamageEvent 2 nets a loss of 2.
						healthAndDamage.health += eventArgs.damage; // Cancel default damage event damage amount

						healthAndDamage.Damage(singleDamagePerDamageEvent, null);
					}
					else if (identifier.type == SpikeballBulletIdentifier.SpikeballType.Double && enableForDouble) {
						healthAndDamage.health += eventArgs.damage; // Cancel default damage event damage amount
						
						healthAndDamage.Damage(doubleDamagePerDamageEvent, null);
					}
				}
			}
		}
	}
}
