/// <summary>
/// Extension class methods for UpgradeSaveData.cs
/// </summary>
public static class UpgradeSaveDataExtensions
{
	/// <summary>
	/// Only the four weapon and system flags have a ControlID here. Any other ControlID returns
	/// false.
	/// </summary>
	public static bool UpgradeUnlocked(this UpgradeSaveData upgradeSaveData, ControlID controlID)
	{
		if (controlID == ControlID.Turret)
			return upgradeSaveData.turrets;
		else if (controlID == ControlID.Shield)
			return upgradeSaveData.shield;
		else if (controlID == ControlID.Engine)
			return upgradeSaveData.engine;
		else if (controlID == ControlID.Yamato)
			return upgradeSaveData.yamato;
		
		return false;
	}

	/// <summary>
	/// Counts all nine flags, ship flags included. A slot with turrets and beamShip unlocked gives
	/// 2, while UpgradeUnlocked reports only the turret.
	/// </summary>
	public static int GetNumberOfUpgradesUnlocked(this UpgradeSaveData upgradeSaveData)
	{
		int numberOfUpgradesUnlocked = 0;
		
		if (upgradeSaveData.turrets)
			numberOfUpgradesUnlocked++;
		
		if (upgradeSaveData.yamato)
			numberOfUpgradesUnlocked++;
		
		if (upgradeSaveData.shield)
			numberOfUpgradesUnlocked++;
		
		if (upgradeSaveData.engine)
			numberOfUpgradesUnlocked++;

		if (upgradeSaveData.divorcedShip)
			numberOfUpgradesUnlocked++;

		if (upgradeSaveData.rotatingShip)
			numberOfUpgradesUnlocked++;

		if (upgradeSaveData.powerShip)
			numberOfUpgradesUnlocked++;

		if (upgradeSaveData.beamShip)
			numberOfUpgradesUnlocked++;

		if (upgradeSaveData.metalShip)
			numberOfUpgradesUnlocked++;

		return numberOfUpgradesUnlocked;
	}
}
