using UnityEngine;

/// <summary>
/// Marks a station module, or what it fires, with the crystal grouping it belongs to.
/// </summary>
public class ModuleIdentifier : MonoBehaviour
{
	public CrystalGrouping crystalGrouping;
}
