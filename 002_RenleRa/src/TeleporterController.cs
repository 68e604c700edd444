using UnityEngine;

/// <summary>
/// A teleporter trigger; TeleporterHandler moves a player that enters it to teleporterExit.
/// </summary>
public class TeleporterController : MonoBehaviour
{
	public GameObject teleporterExit;
}
