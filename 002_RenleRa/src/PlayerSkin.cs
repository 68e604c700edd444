/*
 * Serializable skin entry with one material per player slot; GetPlayerMaterial picks the slot
 * material and returns null for any other number.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSkin {

  public string nameKey;

  public Type type;

  public Material playerOne;
  public Material playerTwo;
  public Material playerThree;
  public Material playerFour;

  public Material constellation;

  public enum Type {
    Lover,
    Bunny = 1,
    Frog,
    Bird,
    Fox,
    Robot,
    /// <summary>
    /// Dog and Cat are 100 and 101, apart from Lover through Robot at 0 to 5.
    /// </summary>
    Dog = 100,
    Cat
  }

  public Material GetPlayerMaterial(PlayerNumber playerNumber) {
    
    switch (playerNumber) {
      case PlayerNumber.Player1:
        return playerOne;

      case PlayerNumber.Player2:
        return playerTwo;

      case PlayerNumber.Player3:
        return playerThree;

      case PlayerNumber.Player4:
        return playerFour;
    }
    
    return null;
  }
}
