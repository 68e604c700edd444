/*
 * Tests for the save slot screens. Each test drives the title menus with one-frame key presses and
 * advances frames through EngineLoop until a condition holds or a frame budget runs out. Most
 * tests then check the stored data by reading it back with `load`. Setup goes through
 * Menus.ToStartMenu with prepared UserSaveData, Game.BootToTitleScreen, or Game.Reset, and the
 * save file is reached through Menus.SavePath. The tests cover creating a slot, deleting one, the
 * slot summaries, the disk activity indicator, a corrupt save file and a full write-then-read
 * round trip.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SaveSlotTests
{
	/// <summary>
	/// Reads through a new SaveDataManager rather than SharedInstance, so the result is that
	/// reader's own load. The callback fails the test on any exception. currentLoadedUserSaveData
	/// is read as soon as the call returns, with no frames run in between.
	/// </summary>
	private static UserSaveData load()
	{
		SaveDataManager reader = new SaveDataManager();
		reader.LoadUserSaveData(delegate(System.Exception exception) { Assert.Null(exception); });
		return reader.currentLoadedUserSaveData;
	}

	[Fact]
	public void PickingAnEmptySlotCreatesItInSaveDatAndGoesOnToCharacterSelect()
	{
		Menus.ToStartMenu();
		// Return opens slot selection and one DownArrow moves to the second slot, which is why
		// only saveSlot2 is expected to exist below.
		Menus.Press(KeyCode.Return);
		Menus.Press(KeyCode.DownArrow);
		Menus.Press(KeyCode.Return);
		Assert.Equal(Menus.Localized("GUI.SaveScreen.CreatingSlotMessage"), Menus.ModalText());
		// Waits up to 80 frames for the slot selection view to go away, then up to 300 more for
		// the scene change.
		Assert.True(EngineLoop.RunUntil(delegate() { return Object.FindObjectOfType<SelectSaveSlotViewController>() == null; }, 80));
		// The menu controller took the close event: the whole title menu is gone.
		Assert.Equal(0, Object.FindObjectOfType<NavigationController>().stackCount);
		Assert.True(EngineLoop.RunUntil(delegate() { return Application.loadedLevelName == "CharacterSelectMenu"; }, 300));

		UserSaveData saved = load();
		Assert.Null(saved.saveSlot1);
		Assert.NotNull(saved.saveSlot2);
		Assert.Null(saved.saveSlot3);
		// Assert.Same requires the current slot to be the very object held as saveSlot2, not an
		// equal copy.
		Assert.Same(SaveDataManager.SharedInstance.currentLoadedUserSaveData.saveSlot2, SaveDataManager.SharedInstance.currentSaveSlot);
	}

	[Fact]
	public void DeletingASlotAsksFirstThenRemovesItFromSaveDat()
	{
		UserSaveData twoSlots = new UserSaveData();
		// Indices 0 and 1 fill saveSlot1 and saveSlot2.
		twoSlots.CreateSaveSlot(0);
		twoSlots.CreateSaveSlot(1);
		Menus.ToStartMenu(twoSlots);
		Menus.Press(KeyCode.Return);
		// Three DownArrows from the first slot reach the entry that opens the manage view, as the
		// next assertion checks.
		Menus.Press(KeyCode.DownArrow, 3);
		Menus.Press(KeyCode.Return);
		Assert.NotNull(Object.FindObjectOfType<ManageSaveSlotViewController>());

		Menus.Press(KeyCode.Return);
		// The delete prompt is the localized format filled with the one-based slot number, here
		// "1".
		Assert.Equal(string.Format(Menus.Localized("GUI.SaveScreen.DeleteMessage"), "1"), Menus.ModalText());
		// Cancelling must close the modal, put focus back on slot one's button and leave the
		// stored slot untouched.
		Menus.Press(KeyCode.Escape);
		Assert.Null(Object.FindObjectOfType<ModalController>());
		Assert.Equal("SlotOneButtonPressed", Menus.Selected);
		Assert.NotNull(load().saveSlot1);

		// The first Return reopens the prompt and the second confirms it.
		Menus.Press(KeyCode.Return);
		Menus.Press(KeyCode.Return);
		Assert.Equal(Menus.Localized("GUI.SaveScreen.DeletingMessage"), Menus.ModalText());
		// When deletion finishes, focus returns to the manage button; saveSlot2 must survive and
		// slot one's button must show its empty message.
		Assert.True(EngineLoop.RunUntil(delegate() { return Menus.Selected == "ManageSavesButtonPressed"; }, 80));
		Assert.Null(load().saveSlot1);
		Assert.NotNull(load().saveSlot2);
		Assert.True(Object.FindObjectOfType<SelectSaveSlotViewController>().slots[0].GetComponent<SaveSlotButtonController>().emptyMessageGO.activeSelf);
	}

	[Fact]
	public void SlotButtonsSummariseWhatSaveDatHolds()
	{
		// Both ships award badges; the "Power" ship added below does not, so it adds nothing to
		// the badge total.
		Ship third = new Ship { id = "Third", awardShipBadge = true };
		Ship beam = new Ship { id = "Beam", awardShipBadge = true };
		SaveSlot slot = new SaveSlot();
		// Level 1 is saved on two difficulties with 2 and 3 and level 2 once with 1, so the best
		// per level gives 3 + 1 = 4.
		slot.SaveLevelCompletedData("UrsaMajor", 1, GameDifficulty.Easy, 2, 60);
		slot.SaveLevelCompletedData("UrsaMajor", 1, GameDifficulty.Normal, 3, 70);
		slot.SaveLevelCompletedData("UrsaMajor", 2, GameDifficulty.Easy, 1, 80);
		// Ursa Major is completed once on Normal and twice on Easy, yet it counts as one world,
		// giving 1/2.
		slot.SaveWorldCompletedData("UrsaMajor", GameDifficulty.Normal, third, 1);
		slot.SaveWorldCompletedData("UrsaMajor", GameDifficulty.Easy, third, 1);
		slot.SaveWorldCompletedData("UrsaMajor", GameDifficulty.Easy, beam, 1);
		UserSaveData saved = new UserSaveData();
		saved.saveSlot3 = slot;
		Menus.ToStartMenu(saved);
		// The world and ship lists are replaced before Return opens the slot screen, so the
		// counters are built from these two worlds and three ships.
		GameManager.SharedInstance.worldManager.worlds = new World[] { new World("UrsaMajor", "", null, new Level[4]), new World("Cetus", "", null, new Level[4]) };
		GameManager.SharedInstance.shipManager.ships = new Ship[] { third, beam, new Ship { id = "Power" } };

		Menus.Press(KeyCode.Return);
		Button[] slots = Object.FindObjectOfType<SelectSaveSlotViewController>().slots;
		SaveSlotButtonController empty = slots[0].GetComponent<SaveSlotButtonController>();
		Assert.True(empty.emptyMessageGO.activeSelf);
		Assert.False(empty.counterGO.activeSelf);
		// Button index 2 shows saveSlot3, and index 0 has no data.
		SaveSlotButtonController played = slots[2].GetComponent<SaveSlotButtonController>();
		Assert.False(played.emptyMessageGO.activeSelf);
		// Best of each level (3 + 1) of 2 worlds x 3 counted levels x 10; 1 of 2 worlds; 2 badges of 2 ships x 2 worlds.
		Assert.Equal(new[] { "4/60", "1/2", "2/4" }, new[] { played.friendCounter.text, played.bossCounter.text, played.shipBadgeCounter.text });
		// Weighted sum: 4/60 × 0.7 ≈ 0.0467, plus 0.5 × 0.1 = 0.05, plus 0.5 × 0.2 = 0.1, about
		// 0.197. Both sides format with "P1", so the culture's percent format cancels out.
		Assert.Equal((4f / 60f * 0.7f + 1f / 2f * 0.1f + 2f / 4f * 0.2f).ToString("P1"), played.percentageCounter.text);
	}

	[Fact]
	public void DiskActivityIndicatorShowsWhenSaveDatIsWrittenUntil1Point5SecondsAfterTheLastWrite()
	{
		Assert.True(Game.BootToTitleScreen());
		Image indicator = Object.FindObjectOfType<DiskActivityIndicator>().GetComponentInChildren<Image>();
		Assert.False(indicator.enabled);
		// Return starts a save-data load, which must turn the indicator on at once.
		Menus.Press(KeyCode.Return);
		Assert.True(indicator.enabled);
		EngineLoop.Run(60);
		SaveDataManager.SharedInstance.WriteUserSaveData(delegate(System.Exception exception) { Assert.Null(exception); });
		// The timing counts from the write: the indicator is still on after 80 frames and off
		// after 100, which checks the window from both sides.
		EngineLoop.Run(80);
		Assert.True(indicator.enabled);
		EngineLoop.Run(20);
		Assert.False(indicator.enabled);
	}

	[Fact]
	public void ACorruptSaveDatShowsTheErrorModalAndKeepsTheFile()
	{
		Assert.True(Game.BootToTitleScreen());
		// The bad content is written after boot and before the Return that loads the file.
		File.WriteAllText(Menus.SavePath, "{ not json");
		Menus.Press(KeyCode.Return);
		ModalController modal = Object.FindObjectOfType<ModalController>();
		// The error modal offers only a confirm button, and its text is not the loading message.
		Assert.NotNull(modal.confirmButton);
		Assert.Null(modal.cancelButton);
		Assert.NotEqual(Menus.Localized("GUI.SaveScreen.LoadingMessage"), Menus.ModalText());
		// Confirming must leave the start menu with focus on "OnSubmit", and the unreadable file
		// must stay byte-for-byte as written.
		Menus.Press(KeyCode.Return);
		EngineLoop.Run(80);
		Assert.Null(Object.FindObjectOfType<StartMenuViewController>());
		Assert.Equal("OnSubmit", Menus.Selected);
		Assert.Equal("{ not json", File.ReadAllText(Menus.SavePath));
	}

	[Fact]
	public void EverySaveClassRoundTripsThroughSaveDat()
	{
		Game.Reset();
		UserSaveData saved = new UserSaveData();
		SaveSlot slot = saved.CreateSaveSlot(0);
		slot.SaveLevelCompletedData("Cetus", 3, GameDifficulty.Normal, 10, 95.25);
		slot.SaveLevelCompletedData("Cetus", 4, GameDifficulty.Easy, 6, 40.5);
		slot.SaveWorldCompletedData("Cetus", GameDifficulty.Easy, new Ship { id = "Beam", awardShipBadge = true }, 1);
		slot.globalData.introCutsceneComplete = true;
		slot.globalData.selectedUpgrades.turrets = true;
		slot.globalData.selectedUpgrades.beamShip = true;
		CampaignLevelLoadProperties loadProperties = new CampaignLevelLoadProperties();
		loadProperties.shipHealth = 0.5f;
		loadProperties.numberOfMacGuffinsAcquiredInWorld = 4;
		loadProperties.elapsedTimeInWorld = 12.5;
		loadProperties.crystalSocketed = true;
		// One entry of each kind is added, so every nested load-property class goes through
		// serialization.
		loadProperties.AddPowerup(ControlStation.UniqueControlID.Turret2, new CrystalGrouping(CrystalType.Override, CrystalType.None));
		loadProperties.AddPresent(PlayerNumber.Player2, new Vector3(1f, 2f, 3f));
		loadProperties.AddCrystal(new Vector3(-1f, 0f, 0.25f), CrystalType.Override);
		loadProperties.AddCrowbarPresent(PlayerNumber.Player1, Vector3.up);
		loadProperties.AddCrowbar(Vector3.down);
		slot.globalData.resumeData = new ResumeSaveData("Cetus", "Beam", GameDifficulty.Easy, 1, 3, loadProperties);
		// 35 MacGuffins (rank 3) with no upgrades: loading unlocks the first two in order.
		SaveSlot unvalidated = saved.CreateSaveSlot(2);
		for (int level = 1; level <= 4; level++)
		{
			unvalidated.SaveLevelCompletedData("Orion", level, GameDifficulty.Normal, level == 4 ? 5 : 10, 30);
		}
		SaveDataManager writer = new SaveDataManager();
		// The writer is handed the prepared data and writes it; `load` then reads it back through
		// a separate manager.
		writer.DEBUG_ForceSetUserSaveData(saved);
		writer.WriteUserSaveData(delegate(System.Exception exception) { Assert.Null(exception); });

		UserSaveData loaded = load();
		// Comparing the serialized dictionaries checks every field of slot one at once; the field
		// checks below add typed values such as the enum, vector and double.
		Assert.Equal(MiniJSON.Json.Serialize(slot.ToDictionary()), MiniJSON.Json.Serialize(loaded.saveSlot1.ToDictionary()));
		Assert.Null(loaded.saveSlot2);
		ResumeSaveData resume = loaded.saveSlot1.globalData.resumeData;
		Assert.Equal(GameDifficulty.Easy, resume.difficulty);
		Assert.Equal(new Vector3(1f, 2f, 3f), resume.campaignLevelLoadProperties.presents[0].position);
		Assert.Equal(CrystalType.Override, resume.campaignLevelLoadProperties.powerups[0].crystalGrouping.frontCrystalType);
		Assert.Equal(95.25, loaded.saveSlot1.campaignData.worldDataMap["Cetus"].levelDataMap["Cetus3"].normalData.minimumCompletionTimeAllMacGuffins);
		Assert.Equal(new[] { "Beam" }, loaded.saveSlot1.campaignData.worldDataMap["Cetus"].easyCompletionData.completedShips);
		UpgradeSaveData upgrades = loaded.saveSlot3.globalData.selectedUpgrades;
		Assert.Equal(new[] { true, true, false }, new[] { upgrades.turrets, upgrades.yamato, upgrades.shield });
	}
}
