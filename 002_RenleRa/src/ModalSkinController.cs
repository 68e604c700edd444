/*
 * Fills a modal's preview image and friend name. ShowLevelSkin picks the sprite and skin type from
 * the world's prefix. ShowRobotSkin shows the robot sprite and name. Each name is looked up in the
 * localizer through the chosen skin's nameKey, taken from the player skin manager on the shared
 * PlayerManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ModalSkinController : ModalController {
	public Image previewImage;
	public Text friendName;
	public Sprite bunnySprite;
	public Sprite frogSprite;
	public Sprite birdSprite;
	public Sprite foxSprite;
	public Sprite robotSprite;

	public void ShowLevelSkin(World world) {
		PlayerSkinManager playerSkinManager = PlayerManager.SharedInstance.GetComponent<PlayerSkinManager>();

		// Four prefixes are checked in turn. A world matching none of them leaves the image and
		// the name as they were.
		if (world.prefix == WorldManager.UrsaMajorPrefix) {
			previewImage.sprite = bunnySprite;
			friendName.text = Localizer.SharedInstance.GetStringValue(playerSkinManager.GetPlayerSkinByType(PlayerSkin.Type.Bunny).nameKey);
		} else if (world.prefix == WorldManager.CetusPrefix) {
			previewImage.sprite = frogSprite;
			friendName.text = Localizer.SharedInstance.GetStringValue(playerSkinManager.GetPlayerSkinByType(PlayerSkin.Type.Frog).nameKey);
		} else if (world.prefix == WorldManager.OrionPrefix) {
			previewImage.sprite = foxSprite;
			friendName.text = Localizer.SharedInstance.GetStringValue(playerSkinManager.GetPlayerSkinByType(PlayerSkin.Type.Fox).nameKey);
		} else if (world.prefix == WorldManager.KingCepheusPrefix) {
			previewImage.sprite = birdSprite;
			friendName.text = Localizer.SharedInstance.GetStringValue(playerSkinManager.GetPlayerSkinByType(PlayerSkin.Type.Bird).nameKey);
		}
	}

	public void ShowRobotSkin() {
		PlayerSkinManager playerSkinManager = PlayerManager.SharedInstance.GetComponent<PlayerSkinManager>();

		previewImage.sprite = robotSprite;
		friendName.text = Localizer.SharedInstance.GetStringValue(playerSkinManager.GetPlayerSkinByType(PlayerSkin.Type.Robot).nameKey);
	}
}
