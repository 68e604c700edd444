using UnityEngine;

/// <summary>
/// Holds the skins chosen for up to four players; PlayerManager reads them from the same GameObject
/// when spawning.
/// </summary>
public class PlayerSkinManager : MonoBehaviour {

  // entries of skins we can choose from
  public PlayerSkin[] playerSkins;
  /// <summary>
  /// Not read by any method shown here; GetSelectedPlayerSkin only falls back to playerSkins.
  /// </summary>
  public PlayerSkin[] CPUSkins;

  // references to the selected skins for
  // the players
  private PlayerSkin selectedPlayerOneSkin;
  private PlayerSkin selectedPlayerTwoSkin;
  private PlayerSkin selectedPlayerThreeSkin;
  private PlayerSkin selectedPlayerFourSkin;

  // selects a skin for a given player
  public void SelectPlayerSkin (PlayerSkin playerSkin, PlayerNumber playerNumber) {
    // Numbers other than Player1 to Player4 are ignored; passing null clears that player's choice.
    switch (playerNumber) {
      case PlayerNumber.Player1:
        selectedPlayerOneSkin = playerSkin;
        break;
      
      case PlayerNumber.Player2:
        selectedPlayerTwoSkin = playerSkin;
        break;
      
      case PlayerNumber.Player3:
        selectedPlayerThreeSkin = playerSkin;
        break;
      
      case PlayerNumber.Player4:
        selectedPlayerFourSkin = playerSkin;
        break;
    }
  }

  // returns a reference to a chosen skin for a given player number
  // if the player doesn't have a skin, return the first skin entry
  public PlayerSkin GetSelectedPlayerSkin (PlayerNumber playerNumber) {
    // Stays null for any number outside the four slots, which then gets the default skin.
    PlayerSkin playerSkin = null;

    switch (playerNumber) {
      case PlayerNumber.Player1:
        playerSkin = selectedPlayerOneSkin;
        break;
      
      case PlayerNumber.Player2:
        playerSkin = selectedPlayerTwoSkin;
        break;
      
      case PlayerNumber.Player3:
        playerSkin = selectedPlayerThreeSkin;
        break;
      
      case PlayerNumber.Player4:
        playerSkin = selectedPlayerFourSkin;
        break;
    }

    if (playerSkin != null)
      return playerSkin;

    // Requires at least one entry in playerSkins, or this throws IndexOutOfRangeException.
    return playerSkins[0];
  }

  /// <summary>
  /// Searches only playerSkins, not CPUSkins; returns the first match, or null when no entry has
  /// that type.
  /// </summary>
  public PlayerSkin GetPlayerSkinByType(PlayerSkin.Type playerSkinType) {
    for (int i = 0; i < playerSkins.Length; i++)
      if (playerSkins[i].type == playerSkinType)
        return playerSkins[i];
    return null;
  }

  // clears all our references to the players' selected skins
  public void ClearSelectedPlayerSkins () {
    // After clearing, every player falls back to playerSkins[0] until a skin is selected again.
    selectedPlayerOneSkin = null;
    selectedPlayerTwoSkin = null;
    selectedPlayerThreeSkin = null;
    selectedPlayerFourSkin = null;
  }
}
