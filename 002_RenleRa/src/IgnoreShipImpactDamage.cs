/*
 * Restores health lost to damage from sources tagged ShipHitSphere, Shield or ShipExtension, each
 * case switched by its own flag.
 */
using UnityEngine;

public class IgnoreShipImpactDamage : MonoBehaviour {
	public bool ignoreShipImpactDamage = true;
	public bool ignoreShieldImpactDamage = true;
	public bool ignoreShipExtensionImpactDamage = true;

	private HealthAndDamageNew healthAndDamage;

	void Awake() {
		healthAndDamage = GetComponent<HealthAndDamageNew>();
	}

	void OnEnable() {
		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
	}

	void OnDisable() {
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
	}

	/// <summary>
	/// Works because DamageEvent fires before the death check, so adding the damage back keeps the
	/// object alive; damage with a null source is never undone.
	/// </summary>
	void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
		if (eventArgs.other != null) {
			if ((eventArgs.other.CompareTag("ShipHitSphere") && ignoreShipImpactDamage) ||
				(eventArgs.other.CompareTag("Shield") && ignoreShieldImpactDamage) ||
				(eventArgs.other.CompareTag("ShipExtension") && ignoreShipExtensionImpactDamage)) {
				// Undo the damage
				healthAndDamage.health += eventArgs.damage;
			}
		}
	}
}
