using UnityEngine;

/// <summary>
/// On an override crystal: supplies the module it puts into a station and hears when it goes in
/// and comes out.
/// </summary>
public interface IOverrideCrystalSocketHandler
{
	GameObject modulePrefab { get; }

	void CrystalWillSocket(ControlStation controlStation);

	void CrystalWillUnsocket(ControlStation controlStation);
}
