/*
 * Replaces bullet damage with a fixed amount chosen by the bullet's crystal grouping. While
 * enabled it listens to the sibling HealthAndDamageNew damage event. When a Bullet-tagged object
 * carrying a ModuleIdentifier hits, the handler looks up a matching modifier. If one matches, the
 * damage just taken is added back to health and the modifier's amount is dealt instead. Hits with
 * no matching modifier keep their ordinary damage.
 */
using UnityEngine;

public class BulletDamageModifier : MonoBehaviour
{
	#region Nested Classes

	[System.Serializable]
	public class BulletDamageModifierContainer
	{
		public string name;
		public CrystalGrouping crystalGrouping;
		public float damagePerDamageEvent;
	}

	#endregion
	#region Editor

	public BulletDamageModifierContainer[] modifiers;

	#endregion

	#region Unity Methods

	private void OnEnable ()
	{
		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
	}
	
	private void OnDisable ()
	{
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
	}

	#endregion
	#region Private Methods
	
	/// <summary>
	/// Linear search in array order: the first grouping that matches wins, and later duplicates are
	/// ignored. Returns null when nothing matches.
	/// </summary>
	private BulletDamageModifierContainer modifierForCrystalGrouping ( CrystalGrouping crystalGrouping )
	{
		foreach ( BulletDamageModifierContainer modifier in modifiers )
		{
			if ( modifier.crystalGrouping.EqualsCrystalGrouping( crystalGrouping ) )
			{
				return modifier;
			}
		}
		return null;
	}

	#endregion

	#region Callbacks

	void damageEventHandler ( GameObject sender, DamageEventArgs eventArgs )
	{
		if ( eventArgs.other != null && eventArgs.other.CompareTag( "Bullet" ) )
		{
			ModuleIdentifier moduleIdentifier = eventArgs.other.GetComponent<ModuleIdentifier>();
			if ( moduleIdentifier != null )
			{
				BulletDamageModifierContainer modifier = modifierForCrystalGrouping( moduleIdentifier.crystalGrouping );
				if ( modifier != null )
				{
					HealthAndDamageNew healthAndDamageNew = GetComponent<HealthAndDamageNew>();
					
					// Return health from hit
					healthAndDamageNew.health += eventArgs.damage;
					
					// Deal damage
					healthAndDamageNew.Damage( modifier.damagePerDamageEvent, null );
				}
			}
		}
	}

	#endregion
}
