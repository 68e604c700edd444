/*
 * Temporarily overrides physics settings on the sibling EnemyController and HealthAndDamageNew,
 * then restores them. Awake saves the original value for each enabled option only, then writes the
 * override. disable restores exactly those options, so both methods must test the same conditions.
 * With a positive duration a CoroutineTimer calls disable later; otherwise disable runs at once
 * inside Awake. Either way the component then removes itself.
 */
using UnityEngine;

/// <summary>
/// Adjusts the physics of an enemy on Awake.
/// </summary>
public class AdjustEnemyPhysicsOnAwake : MonoBehaviour
{
	#region Editor

	public bool ignoreEnemyPusher = false;
	public bool ignoreTerrainImpact = false;
	public bool ignoreAsteroidImpact = false;
	/// <summary>
	/// Negative infinity means leave impact resistance alone. Any value of zero or more is applied:
	/// for example, 0 overrides it and -1 does not.
	/// </summary>
	public float impactResistance = float.NegativeInfinity;

	#endregion
	#region Static Fields

	/// <summary>
	/// Seconds the overrides last. Zero or less restores them before Awake returns, so they never
	/// take effect for a frame.
	/// </summary>
	public float duration = 0f;

	#endregion
	#region Private

	private bool cachedIgnoreEnemyPusher;
	private bool cachedIgnoreTerrainImpact;
	private bool cachedIgnoreAsteroidImpact;
	
	private float cachedImpactResistance;

	#endregion

	#region Unity Methods

	private void Awake ()
	{
		// Enemy
		EnemyController enemyController = GetComponent<EnemyController>();

		// Cache data
		if ( ignoreEnemyPusher )
		{
			cachedIgnoreEnemyPusher = enemyController.ignoreEnemyPusher;
			enemyController.ignoreEnemyPusher = true;
		}
		if ( ignoreTerrainImpact )
		{
			cachedIgnoreTerrainImpact = enemyController.ignoreTerrainImpact;
			enemyController.ignoreTerrainImpact = true;
		}
		if ( ignoreAsteroidImpact )
		{
			cachedIgnoreAsteroidImpact = enemyController.ignoreAsteroidImpact;
			enemyController.ignoreAsteroidImpact = true;
		}

		if ( impactResistance >= 0 )
		{
			HealthAndDamageNew healthAndDamageNew = GetComponent<HealthAndDamageNew>();
			cachedImpactResistance = healthAndDamageNew.impactResistance;
			healthAndDamageNew.impactResistance = impactResistance;
		}

		// Disable script some time in future
		if ( duration > 0 )
		{
			CoroutineTimer timer = new CoroutineTimer( duration );
			timer.Start( this.gameObject, disable );
		}
		else
		{
			disable();
		}
	}
	
	#endregion
	#region Private Methods

	private void disable ()
	{
		// Enemy
		EnemyController enemyController = GetComponent<EnemyController>();

		// Set cached values back to original
		if ( ignoreEnemyPusher )
		{
			enemyController.ignoreEnemyPusher = cachedIgnoreEnemyPusher;
		}
		if ( ignoreTerrainImpact )
		{
			enemyController.ignoreTerrainImpact = cachedIgnoreTerrainImpact;
		}
		if ( ignoreAsteroidImpact )
		{
			enemyController.ignoreAsteroidImpact = cachedIgnoreAsteroidImpact;
		}

		if ( impactResistance >= 0 )
		{
			HealthAndDamageNew healthAndDamageNew = GetComponent<HealthAndDamageNew>();
			healthAndDamageNew.impactResistance = cachedImpactResistance;
		}

		// Destroy
		Destroy( this );
	}

	#endregion
}
