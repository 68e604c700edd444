/*
 * Builds a character-select stage in which each user or CPU slot owns a sliding carousel holding
 * one model per skin. Skins not yet earned show a lock model instead. Start reads the skin arrays
 * from PlayerSkinManager and instantiates every model, so the public methods rely on Start having
 * run. Each public method switches on PlayerType to pick the user or CPU slot array with its
 * matching skin array. A private helper then acts on the slot or slots with the given
 * PlayerNumber. Slide animations are tracked per player number, so a new move cancels the one
 * still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterStageController : MonoBehaviour
{
	/// <summary>
	/// Seconds a carousel slide takes.
	/// </summary>
	private static readonly float TransitionTime = 0.2f;
	/// <summary>
	/// Spacing between neighbouring models along the slide's local x. Model i is centred when the
	/// slide's x equals i * ModelOffset.
	/// </summary>
	private static readonly float ModelOffset = 2f;

	public GameObject playerModelPrefab;
	public GameObject petModelPrefab;
	public GameObject lockPrefab;

	/// <summary>
	/// Skin counts are cached once at Start, and all index wrapping uses these values.
	/// </summary>
	private int playerSkinsLength;
	private int CPUSkinsLength;
	/// <summary>
	/// One running slide per player number, shared by that player's user and CPU slots.
	/// </summary>
	private CoroutineWrapper slidePlayer1;
	private CoroutineWrapper slidePlayer2;
	private PlayerSkinManager playerSkinManager;

	public PlayerOnStage[] playersOnStage = new PlayerOnStage[2];
	public PlayerOnStage[] CPUsOnStage = new PlayerOnStage[2];

	private void Start()
	{
		playerSkinManager = PlayerManager.SharedInstance.GetComponent<PlayerSkinManager>();

		playerSkinsLength = playerSkinManager.playerSkins.Length;
		CPUSkinsLength = playerSkinManager.CPUSkins.Length;

		setupStage(playersOnStage, playerModelPrefab, lockPrefab, playerSkinManager.playerSkins, playerSkinsLength);
		setupStage(CPUsOnStage, petModelPrefab, lockPrefab, playerSkinManager.CPUSkins, CPUSkinsLength);
	}

	// Public Methods

	public string GetPlayerSkinName(PlayerNumber playerNumber, PlayerType playerType)
	{
		switch (playerType)
		{
			case PlayerType.User:
				return getPlayerSkinName(playerNumber, playersOnStage, playerSkinManager.playerSkins);
			case PlayerType.CPU:
				return getPlayerSkinName(playerNumber, CPUsOnStage, playerSkinManager.CPUSkins);
		}

		// Any PlayerType other than User or CPU yields an empty name.
		return string.Empty;
	}

	private string getPlayerSkinName(PlayerNumber playerNumber, PlayerOnStage[] playersOnStage, PlayerSkin[] playerSkins)
	{
		foreach (var player in playersOnStage)
		{
			// Only an unlocked skin under the cursor reveals its localized name; a locked one
			// yields "? ? ?".
			if (player.playerNumber == playerNumber && isSkinUnlocked(playerSkins[player.index].type))
			{
				return Localizer.SharedInstance.GetStringValue(playerSkins[player.index].nameKey);
			}
		}

		return "? ? ?";
	}

	public void ShowPlayerSkinsOfPlayerType(PlayerNumber playerNumber, PlayerType playerType)
	{
		// Shows this player's user carousel and hides its CPU carousel, or the reverse, so only
		// one carousel per player is visible.
		foreach (var player in playersOnStage)
		{
			if (player.playerNumber == playerNumber)
			{
				switch (playerType)
				{
					case PlayerType.User:
						player.playerSlide.SetActive(true);
						break;
					case PlayerType.CPU:
						player.playerSlide.SetActive(false);
						break;						
				}
			}
		}

		foreach (var player in CPUsOnStage)
		{
			if (player.playerNumber == playerNumber)
			{
				switch (playerType)
				{
					case PlayerType.User:
						player.playerSlide.SetActive(false);
						break;
					case PlayerType.CPU:
						player.playerSlide.SetActive(true);
						break;					
				}
			}
		}
	}

	public PlayerSkin NextSkin(PlayerNumber playerNumber, PlayerType playerType)
	{
		switch(playerType)
		{
			case PlayerType.User:
				return nextSkin(playerNumber, playersOnStage, playerSkinsLength, playerSkinManager.playerSkins);
			case PlayerType.CPU:
				return nextSkin(playerNumber, CPUsOnStage, CPUSkinsLength, playerSkinManager.CPUSkins);					
		}

		return null;
	}

	private PlayerSkin nextSkin(PlayerNumber playerNumber, PlayerOnStage[] playersOnStage, int skinsLength, PlayerSkin[] playerSkins)
	{
		foreach (var player in playersOnStage)
		{
			if (player.playerNumber == playerNumber)
			{
				Transform playerSlide = player.playerSlide.transform;

				// Moving this way decrements the index and wraps from 0 to the last skin. On the
				// wrap, the slide jumps to skinsLength * ModelOffset, where a copy of skin 0 sits,
				// then slides one step to the last skin. With 4 skins the slide jumps to 8, which
				// looks the same as 0, and then moves to 6.
				if (player.index > 0)
				{
					player.index--;
				}
				else
				{
					player.index = skinsLength - 1;
					playerSlide.localPosition = new Vector3((float)skinsLength * ModelOffset, playerSlide.localPosition.y, playerSlide.localPosition.z);
				}

				// Cancelling the previous slide stops two coroutines from writing the same
				// transform's x at once.
				if (playerNumber == PlayerNumber.Player1)
				{
					if (slidePlayer1 != null)
					{
						slidePlayer1.Cancel();
					}

					slidePlayer1 = this.StartCoroutineWrapper(slide(playerSlide, (float)player.index * ModelOffset));
				}
				else if (playerNumber == PlayerNumber.Player2)
				{
					if (slidePlayer2 != null)
					{
						slidePlayer2.Cancel();
					}

					slidePlayer2 = this.StartCoroutineWrapper(slide(playerSlide, (float)player.index * ModelOffset));
				}

				// The trigger is set on the newly centred model's Animator only.
				player.playerModels[player.index].GetComponent<Animator>().SetTrigger("PreviousSkin");

				// The skin is returned whether or not it is unlocked, and only the first slot
				// matching the player number is moved.
				return playerSkins[player.index];
			}
		}

		return null;
	}

	public PlayerSkin PreviousSkin(PlayerNumber playerNumber, PlayerType playerType)
	{
		switch(playerType)
		{
			case PlayerType.User:
				return previousSkin(playerNumber, playersOnStage, playerSkinsLength, playerSkinManager.playerSkins);
			case PlayerType.CPU:
				return previousSkin(playerNumber, CPUsOnStage, CPUSkinsLength, playerSkinManager.CPUSkins);					
		}

		return null;
	}

	private PlayerSkin previousSkin(PlayerNumber playerNumber, PlayerOnStage[] playersOnStage, int skinsLength, PlayerSkin[] playerSkins)
	{
		foreach (var player in playersOnStage)
		{
			if (player.playerNumber == playerNumber)
			{
				Transform playerSlide = player.playerSlide.transform;

				// Moving this way increments the index and wraps from the last skin to 0. On the
				// wrap, the slide jumps to -ModelOffset, where a copy of the last skin sits, and
				// then slides to 0.
				if (player.index < skinsLength - 1)
				{
					player.index++;
				}
				else
				{
					player.index = 0;
					playerSlide.localPosition = new Vector3(-ModelOffset, playerSlide.localPosition.y, playerSlide.localPosition.z);
				}

				if (playerNumber == PlayerNumber.Player1)
				{
					if (slidePlayer1 != null)
					{
						slidePlayer1.Cancel();
					}

					slidePlayer1 = this.StartCoroutineWrapper(slide(playerSlide, (float)player.index * ModelOffset));
				}
				else if (playerNumber == PlayerNumber.Player2)
				{
					if (slidePlayer2 != null)
					{
						slidePlayer2.Cancel();
					}

					slidePlayer2 = this.StartCoroutineWrapper(slide(playerSlide, (float)player.index * ModelOffset));
				}

				player.playerModels[player.index].GetComponent<Animator>().SetTrigger("NextSkin");

				return playerSkins[player.index];
			}
		}

		return null;
	}

	public PlayerSkin SelectPlayer(PlayerNumber playerNumber, PlayerType playerType)
	{
		switch(playerType)
		{
			case PlayerType.User:
				return selectPlayer(playerNumber, playersOnStage, playerSkinManager.playerSkins);
			case PlayerType.CPU:
				return selectPlayer(playerNumber, CPUsOnStage, playerSkinManager.CPUSkins);					
		}

		return null;
	}

	private PlayerSkin selectPlayer(PlayerNumber playerNumber, PlayerOnStage[] playersOnStage, PlayerSkin[] playerSkins)
	{
		foreach (var player in playersOnStage)
		{
			// The centred model is marked Selected whether or not its skin is locked, but only an
			// unlocked skin is returned. A locked pick returns null.
			if (player.playerNumber == playerNumber && isSkinUnlocked(playerSkins[player.index].type))
			{
				player.playerModels[player.index].GetComponent<Animator>().SetBool("Selected", true);

				return playerSkins[player.index];
			}
			else if (player.playerNumber == playerNumber && !isSkinUnlocked(playerSkins[player.index].type))
			{
				player.playerModels[player.index].GetComponent<Animator>().SetBool("Selected", true);
			}
		}

		return null;
	}

	public void DeSelectPlayer(PlayerNumber playerNumber, PlayerType playerType)
	{
		switch(playerType)
		{
			case PlayerType.User:
				deSelectPlayer(playerNumber, playersOnStage);
				break;
			case PlayerType.CPU:
				deSelectPlayer(playerNumber, CPUsOnStage);
				break;					
		}
	}

	private void deSelectPlayer(PlayerNumber playerNumber, PlayerOnStage[] playersOnStage)
	{
		foreach (var player in playersOnStage)
		{
			if (player.playerNumber == playerNumber)
			{
				// Clears Selected on the current model of every slot with this player number.
				player.playerModels[player.index].GetComponent<Animator>().SetBool("Selected", false);
			}
		}
	}

	// Private Methods

	private void setupStage(PlayerOnStage[] playersOnStage, GameObject modelPrefab, GameObject lockPrefab, PlayerSkin[] playerSkins, int playerSkinsLength)
	{
		foreach (var player in playersOnStage)
		{
			Transform playerSlide = player.playerSlide.transform;

			for (int i = 0; i < playerSkinsLength; i++)
			{
				GameObject playerModel;

				// Lock state is sampled only here, at Start, so a skin earned later keeps its lock
				// model on this stage.
				if (isSkinUnlocked(playerSkins[i].type))
				{
					playerModel = Instantiate(modelPrefab);
					playerModel.GetComponentInChildren<SkinnedMeshRenderer>().material = playerSkins[i].GetPlayerMaterial(player.playerNumber);
				}
				else
				{
					playerModel = Instantiate(lockPrefab);
				}

				playerModel.transform.SetParent(playerSlide, false);
				// Model i sits at -i * ModelOffset, mirrored by the sign of the slide's x scale
				// and divided by its z scale. With ModelOffset 2 and 4 skins, the models sit at 0,
				// -2, -4 and -6.
				playerModel.transform.localPosition = new Vector3(-i * ModelOffset * Mathf.Sign(playerSlide.localScale.x), 0f, -1f) / playerSlide.localScale.z;
				player.playerModels.Add(playerModel);

				GameObject playerModelPlaceHolder;

				// Two edge copies make wrapping seamless. A copy of skin 0 goes one step past the
				// last model, at -8 with 4 skins, and a copy of the last skin goes one step before
				// model 0, at +2.
				if (i == 0)
				{
					if (isSkinUnlocked(playerSkins[i].type))
					{
						playerModelPlaceHolder = Instantiate(modelPrefab);
						playerModelPlaceHolder.GetComponentInChildren<SkinnedMeshRenderer>().material = playerSkins[i].GetPlayerMaterial(player.playerNumber);
					}
					else
					{
						playerModelPlaceHolder = Instantiate(lockPrefab);
					}

					playerModelPlaceHolder.transform.SetParent(playerSlide, false);
					playerModelPlaceHolder.transform.localPosition = new Vector3(-(playerSkinsLength) * ModelOffset * Mathf.Sign(playerSlide.localScale.x), 0f, -1f) / playerSlide.localScale.z;
				}
				else if (i == playerSkinsLength - 1)
				{
					if (isSkinUnlocked(playerSkins[i].type))
					{
						playerModelPlaceHolder = Instantiate(modelPrefab);
						playerModelPlaceHolder.GetComponentInChildren<SkinnedMeshRenderer>().material = playerSkins[i].GetPlayerMaterial(player.playerNumber);
					}
					else
					{
						playerModelPlaceHolder = Instantiate(lockPrefab);
					}

					playerModelPlaceHolder.transform.SetParent(playerSlide, false);
					playerModelPlaceHolder.transform.localPosition = new Vector3(ModelOffset * Mathf.Sign(playerSlide.localScale.x), 0f, -1f) / playerSlide.localScale.z;
				}
			}
		}
	}

	/// <summary>
	/// Lover, Dog and Cat are always available. Each animal skin unlocks when its world is
	/// completed. Robot unlocks when any single world holds at least as many ship badges as there
	/// are badge-awarding ships.
	/// </summary>
	private bool isSkinUnlocked(PlayerSkin.Type playerSkinType)
	{
		var saveData = SaveDataManager.SharedInstance.currentSaveSlot.campaignData;

		if (playerSkinType == PlayerSkin.Type.Lover || playerSkinType == PlayerSkin.Type.Dog || playerSkinType == PlayerSkin.Type.Cat)
		{
			return true;
		}

		if (playerSkinType == PlayerSkin.Type.Bunny)
		{
			if (saveData.GetWorldData(WorldManager.UrsaMajorPrefix, false).IsWorldCompleted())
			{
				return true;
			}
		}		

		if (playerSkinType == PlayerSkin.Type.Frog)
		{
			if (saveData.GetWorldData(WorldManager.CetusPrefix, false).IsWorldCompleted())
			{
				return true;
			}
		}

		if (playerSkinType == PlayerSkin.Type.Fox)
		{
			if (saveData.GetWorldData(WorldManager.OrionPrefix, false).IsWorldCompleted())
			{
				return true;
			}
		}

		if (playerSkinType == PlayerSkin.Type.Bird)
		{
			if (saveData.GetWorldData(WorldManager.KingCepheusPrefix, false).IsWorldCompleted())
			{
				return true;
			}
		}

		if (playerSkinType == PlayerSkin.Type.Robot)
		{
			var worldManager = Singleton<GameManager>.SharedInstance.worldManager;
			var shipManager = Singleton<GameManager>.SharedInstance.shipManager;
			bool unlockRobot = false;

			for(int i = 0; i < worldManager.worlds.Length; i++)
			{
				// The comparison is per world, not summed. A world holding 5 badges against 5
				// badge-awarding ships unlocks Robot, but 3 badges in each of two worlds does not.
				unlockRobot = saveData.GetWorldData(worldManager.worlds[i].prefix, false).TotalNumberOfShipBadges() >= shipManager.NumberOfShipsThatAwardBadges();

				if (unlockRobot)
				{
					break;
				}
			}

			if (unlockRobot)
			{
				return true;
			}
		}

		// Any type not listed above, or listed but not yet earned, counts as locked.
		return false;
	}

	IEnumerator slide(Transform playerSlideTransform, float toValue)
	{
		float currentTime = 0;
		// The start x is read when the coroutine begins, so a wrap jump made just before it
		// becomes the starting point.
		float fromValue = playerSlideTransform.localPosition.x;

		// The loop exits only once currentTime reaches TransitionTime. The last Lerp therefore has
		// t at least 1, which Unity clamps, and lands exactly on toValue.
		while (currentTime < TransitionTime)
		{
			yield return 0;
			currentTime += Time.deltaTime;
			playerSlideTransform.localPosition = new Vector3(Mathf.Lerp(fromValue, toValue, currentTime / TransitionTime), playerSlideTransform.localPosition.y, playerSlideTransform.localPosition.z);
		}
	}
}
