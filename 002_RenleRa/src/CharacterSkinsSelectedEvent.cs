using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

/// <summary>
/// Raised when the character skins of the players have been selected.
/// </summary>
public class CharacterSkinsSelectedEvent : GameEvent
{
	public PlayerSkin player1Skin;
	public PlayerSkin player2Skin;
	public PlayerSkin player3Skin;
	public PlayerSkin player4Skin;
	
	/// <summary>
	/// Carries one skin for each of the four player slots, in player order.
	/// </summary>
	public CharacterSkinsSelectedEvent(PlayerSkin player1Skin, PlayerSkin player2Skin, PlayerSkin player3Skin, PlayerSkin player4Skin){
		this.player1Skin = player1Skin;
		this.player2Skin = player2Skin;
		this.player3Skin = player3Skin;
		this.player4Skin = player4Skin;
	}
}
