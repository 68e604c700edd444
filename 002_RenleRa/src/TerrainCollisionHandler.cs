/*
 * Applies damage and knockback, chosen by tag, to objects entering this terrain trigger. Ship hit
 * spheres take damage scaled by the difficulty modifier and, optionally, by ship speed. Shields
 * are only pushed. Asteroids are pushed and then damaged by their full health. Enemies take a flat
 * hit unless they ignore terrain impact. Friends and bullets are skipped.
 */
using UnityEngine;

public class TerrainCollisionHandler : MonoBehaviour {

	public DamageAmount impactDamageDealtToShipAmount;
    public bool canDamageJellyShips;
    public float customImpactDamageDealtToShip = 5f;
	public float impactDamageDealtToEnemies = 0.85f;
	public float impactDamageDealtToOthers = 5f;
	public float impactForceDealtToShip = 17f;
	public float impactForceDealtToOthers = 17f;

    // If true, scales damage and force applied to ship based on ship's velocity
    public bool shipImpactDependentOnVelocity = true;
    // If true, scales force applied to ship based on ship's velocity
    public bool shieldImpactDependentOnVelocity = true;
    /// <summary>
    /// Stays 1 unless a CampaignLevel exists and runs on Easy, in which case Start sets it to
    /// DifficultyConstants.ShipTerrainDamageModifierEasyMode.
    /// </summary>
    private float shipDamageModifier = 1f;

    void Start() {
        GameObject campaignLevel = GameObject.FindWithTag("CampaignLevel");
        if (campaignLevel != null 
            && campaignLevel.GetComponent<CampaignLevelController>().launchOptions.difficulty == GameDifficulty.Easy) {
            shipDamageModifier = DifficultyConstants.ShipTerrainDamageModifierEasyMode;                
        }
    }

	private void OnTriggerEnter(Collider other) {
		if (!other.CompareTag("Friend") && !other.CompareTag("Bullet")) {
            // Needs both the tag and a ShipHitSphere component; a tagged object without the
            // component matches none of the later tags either.
            if (other.CompareTag("ShipHitSphere") && other.GetComponent<ShipHitSphere>() != null) {
                ShipHitSphere shipHitSphere = other.GetComponent<ShipHitSphere>();
                GameObject ship = other.GetComponent<ShipHitSphere>().ship;
				HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();

				// Above speed 3, full damage and force apply. Above 1.8 both scale with speed: at
				// 2.4, damage is 0.8 of full (2.4/3) and force is 0.6 of full (2.4/4).
				float shipVelocity = ship.GetComponent<Rigidbody>().velocity.magnitude;

                if (shipImpactDependentOnVelocity) {
                    if (shipVelocity > 3f) {
                        // A sphere marked immuneToTerrainDamage takes no damage unless
                        // canDamageJellyShips is set; the knockback applies either way.
                        if (!shipHitSphere.immuneToTerrainDamage || canDamageJellyShips) {
                            healthAndDamage.Damage(impactDamageDealtToShip * shipDamageModifier, gameObject);
                        }
				        healthAndDamage.Impact(impactForceDealtToShip, (ship.transform.position - transform.position).normalized, true, ForceMode.Impulse, null, null);
					} else if (shipVelocity > 1.8f) {
                        if (!shipHitSphere.immuneToTerrainDamage || canDamageJellyShips) {
                            healthAndDamage.Damage(impactDamageDealtToShip * shipVelocity / 3f * shipDamageModifier, gameObject);
                        }
						healthAndDamage.Impact((impactForceDealtToShip * shipVelocity / 4f), (ship.transform.position - transform.position).normalized, true, ForceMode.Impulse, null, null);
					} else {
						// At speed 1.8 or below there is no damage; the push is force times speed
						// over 4 times the modifier, so 17 at speed 1 gives 4.25.
						healthAndDamage.Impact((impactForceDealtToShip * shipVelocity / 4f) * shipDamageModifier, (ship.transform.position - transform.position).normalized, true, ForceMode.Impulse, null, null);
					}
                } else {
                    // With the speed option off, full damage and force always apply and
                    // immuneToTerrainDamage is not checked.
                    healthAndDamage.Damage(impactDamageDealtToShip * shipDamageModifier, gameObject);
				    healthAndDamage.Impact(impactForceDealtToShip, (ship.transform.position - transform.position).normalized, true, ForceMode.Impulse, null, null);
                }

            } else if (other.CompareTag("Shield")) {
                // Speed is read from the ship found by tag, and the push uses
                // impactForceDealtToShip.
                GameObject ship = GameObject.FindWithTag("Ship");
                float shipVelocity = ship.GetComponent<Rigidbody>().velocity.magnitude;

				Vector3 impactDirection = other.transform.position - transform.position;
                HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();

                if (shieldImpactDependentOnVelocity) {
				    // Both lower bands give the same push, force times speed over 4, and shields
				    // take no damage.
				    if (shipVelocity > 3f) {
                        healthAndDamage.Impact(impactForceDealtToShip, impactDirection, true, ForceMode.Impulse, null, null);
				    } else if (shipVelocity > 1.8f) {
                        healthAndDamage.Impact((impactForceDealtToShip * shipVelocity / 4f), impactDirection, true, ForceMode.Impulse, null, null);
				    } else {
                        healthAndDamage.Impact((impactForceDealtToShip * shipVelocity / 4f), impactDirection, true, ForceMode.Impulse, null, null);
                    }
                } else {
                    healthAndDamage.Impact(impactForceDealtToShip, impactDirection, true, ForceMode.Impulse, null, null);
                }
			} else if (other.CompareTag("Asteroid")) {
                Vector3 impactDirection = (other.transform.position - transform.position).normalized;
                HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();

				healthAndDamage.Impact(impactForceDealtToOthers, impactDirection, false, ForceMode.Impulse, null, null);
				// Deals damage equal to the asteroid's current health after pushing it with
				// impactForceDealtToOthers.
				healthAndDamage.Damage(healthAndDamage.health, gameObject);
			} else if (other.CompareTag("Enemy")) {
                // Enemies without an attached EnemyController, with ignoreTerrainImpact set, or
                // without health are left untouched.
                EnemyController enemyController = other.GetAttachedEnemyController();
				if (enemyController != null) {
                    if (!enemyController.ignoreTerrainImpact) {
                        HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
                        if (healthAndDamage != null) {
						healthAndDamage.Damage(impactDamageDealtToEnemies, gameObject);
						    healthAndDamage.Impact(impactForceDealtToOthers, other.transform.position - transform.position, false, ForceMode.Impulse, null, null);
				        }
                    }
				}
			}
		}
	}

    /// <summary>
    /// Custom returns customImpactDamageDealtToShip; any other DamageAmount goes through
    /// HealthAndDamageNew.DamageForDamageAmount.
    /// </summary>
    private float impactDamageDealtToShip {
        get {
            return impactDamageDealtToShipAmount == DamageAmount.Custom ? customImpactDamageDealtToShip : HealthAndDamageNew.DamageForDamageAmount(impactDamageDealtToShipAmount);
        }
    }
}
