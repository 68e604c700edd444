/*
 * Holds the ship definitions assigned to the component and answers lookups over them. A linear
 * search returns the first ship with a matching id, or null if none matches. It also counts ships
 * flagged to award badges.
 */
using UnityEngine;

public class ShipManager : MonoBehaviour
{
  public static readonly string DefaultShipID = "Third";

  public static readonly string DivorcedShipID = "Divorced";
  public static readonly string RotatingShipID = "Engine";
  public static readonly string PowerShipID = "Power";
  public static readonly string BeamShipID = "Beam";
  public static readonly string MetalShipID = "Metal";

  public Ship[] ships;

  public Ship GetShipByID(string id) {
    for (int i = 0; i < ships.Length; i++) {
      if (ships[i].id == id) {
        return ships[i];
      }
    }
    return null;
  }

  public int NumberOfShipsThatAwardBadges() {
    int sum = 0;
    foreach (Ship ship in ships) {
      if (ship.awardShipBadge) {
        sum += 1;
      }
    }
    return sum;
  }
}
