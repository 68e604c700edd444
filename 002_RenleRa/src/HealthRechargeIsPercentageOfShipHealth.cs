using UnityEngine;

/// <summary>
/// If the system is configured to sync the amount of health in a recharge
/// to some percentage of the ship's health, this script assures the system pull the info together
/// at runtime.
/// </summary>
public class HealthRechargeIsPercentageOfShipHealth : MonoBehaviour
{
	//In Unity Inspector
	public float rechargePercentOfShiphealth; //percentage of the ship's health that determines how fast the health recharges

	void Start() {
		GameObject ship = GameObject.FindWithTag("Ship");
		
		if(GameObjectUtilities.NotNullAndActive(ship)) {
			// Recharge is initial ship health times the factor; with 200 health, a factor of 0.1
			// gives 20. It is set once at Start and only when the ship is active.
			GetComponent<PowerupController>().healthRecharge = ship.GetComponent<HealthAndDamageNew> ().initialHealth * rechargePercentOfShiphealth;
		}
	}
}
