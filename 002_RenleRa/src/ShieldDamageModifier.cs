/*
 * Replaces the damage this object takes from shield hits with a fixed amount chosen by the shield
 * module's crystal grouping. While enabled it listens to the HealthAndDamageNew damage event. It
 * acts when the hitting object is tagged Shield and has a ModuleIdentifier above it.
 */
using UnityEngine;

public class ShieldDamageModifier : MonoBehaviour {

	public ShieldDamageModifierContainer[] modifiers;

	void OnEnable() {
		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
	}

	void OnDisable() {
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
	}

	[System.Serializable]
	public class ShieldDamageModifierContainer {
		public string name;
		public CrystalGrouping crystalGrouping;
		public float damagePerDamageEvent;
	}

	/// <summary>
	/// Returns the first entry whose grouping matches, so an earlier entry wins over a duplicate.
	/// Null means no match, and the default damage then stands.
	/// </summary>
	ShieldDamageModifierContainer modifierForCrystalGrouping(CrystalGrouping crystalGrouping) {
		foreach(ShieldDamageModifierContainer eachModifier in modifiers) {
			if (eachModifier.crystalGrouping.EqualsCrystalGrouping(crystalGrouping)) {
				return eachModifier;
			}
		}

		return null;
	}

	void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
		if (eventArgs.other != null) {
			if (eventArgs.other.CompareTag("Shield")) {
				ModuleIdentifier masterModule = eventArgs.other.GetComponent<Transform>().GetComponentInParents<ModuleIdentifier>();
				
				if (masterModule != null) {
					ShieldDamageModifierContainer container = modifierForCrystalGrouping(masterModule.crystalGrouping);
					
					if (container != null) {
						HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();

						// For example, a 10-damage hit with damagePerDamageEvent 3 restores 10
						// health and then deals 3, a net loss of 3.
						healthAndDamage.health += eventArgs.damage; // Cancel default damage event damage amount

						healthAndDamage.Damage(container.damagePerDamageEvent, null);
					}
				}
			}
		}
	}
}
