/*
 * Checks that booting passes through four scenes, in order, to the title screen and writes
 * settings.dat.
 */
using System.IO;
using UnityEngine;

public class BootTests
{
	[Fact]
	public void BootsThroughEachSceneToThePressToPlayView()
	{
		Assert.True(Game.BootToTitleScreen());
		Assert.Equal(new[] { "Logo", "GamepadRecommended", "InitialLoading", "TitleScreen" }, Game.Scenes);
		Assert.True(File.Exists(Path.Combine(SaveDataManager.saveDirectoryPath, "settings.dat")));
	}
}
