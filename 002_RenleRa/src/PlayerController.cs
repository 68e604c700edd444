using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Who a player is (number, human or CPU, skin) and the names of its controls; keeps its speed
/// multipliers and moves its visual child, which lives in the ship's contents, along with it.
/// </summary>
public class PlayerController : PlayerScript
{
	/// <summary>
	/// Speed multipliers pushed by whatever slows or hastens the player, one per key object; the
	/// player moves at their product.
	/// </summary>
	public class SpeedMultiplierStack
	{
		private Dictionary<GameObject, PlayerSpeedMultiplier> multipliers = new Dictionary<GameObject, PlayerSpeedMultiplier>();

		public void Push(GameObject key, PlayerSpeedMultiplier multiplier)
		{
			multipliers[key] = multiplier;
		}

		public void Remove(GameObject key)
		{
			multipliers.Remove(key);
		}

		public PlayerSpeedMultiplier Combined
		{
			get
			{
				PlayerSpeedMultiplier combined = new PlayerSpeedMultiplier();
				foreach (PlayerSpeedMultiplier multiplier in multipliers.Values)
				{
					combined.horizontalSpeed *= multiplier.horizontalSpeed;
					combined.fallSpeed *= multiplier.fallSpeed;
					combined.airAcceleration *= multiplier.airAcceleration;
					combined.groundAcceleration *= multiplier.groundAcceleration;
					combined.gravityAcceleration *= multiplier.gravityAcceleration;
					combined.ladderUpSpeed *= multiplier.ladderUpSpeed;
					combined.ladderDownSpeed *= multiplier.ladderDownSpeed;
					combined.animatorSpeed *= multiplier.animatorSpeed;
				}
				return combined;
			}
		}
	}

	public GameObject playerChild;
	public GameObject playerChecker;

	public PlayerNumber Number { get; set; }
	public PlayerType Type { get; set; }
	public PlayerSkin.Type SkinType { get; set; }

	public SpeedMultiplierStack playerSpeedStack = new SpeedMultiplierStack();

	private HashSet<ControlStation.UniqueControlID> usedStations = new HashSet<ControlStation.UniqueControlID>();
	private bool usedEveryStation;

	public GameObject PlayerChild
	{
		get { return playerChild; }
	}

	public string InputActionFire { get { return controlString(Controls.ControlFireBaseName); } }
	public string InputActionJump { get { return controlString(Controls.ControlJumpBaseName); } }
	public string InputActionBack { get { return controlString(Controls.ControlBackBaseName); } }
	public string InputActionSwitch { get { return controlString(Controls.ControlsSwitchBaseName); } }
	public string InputAxisHorizontal { get { return controlString(Controls.ControlHorizontalAxisBaseName); } }
	public string InputAxisVertical { get { return controlString(Controls.ControlVerticalAxisBaseName); } }

	void Start()
	{
		// The visual sits in the ship's contents, like the items' visuals, and follows the player
		// from LateUpdate.
		playerChild.transform.parent = GameObject.FindWithTag("Ship").GetComponent<ShipController>().shipContents.transform;
	}

	void LateUpdate()
	{
		Transform childTransform = playerChild.transform;
		Vector3 position = selfTransform.localPosition;
		if (childTransform.parent != selfTransform.parent)
		{
			position += selfTransform.parent.localPosition;
		}
		childTransform.localPosition = new Vector3(position.x, position.y, childTransform.localPosition.z);
	}

	/// <summary>
	/// Repeats are ignored; once every station of the ship has been used the player earns the
	/// achievement.
	/// </summary>
	public void AddUsedStation(ControlStation.UniqueControlID uniqueControlID)
	{
		if (!usedStations.Add(uniqueControlID) || usedEveryStation)
		{
			return;
		}

		foreach (GameObject station in GameObject.FindWithTag("Ship").GetComponent<ShipController>().controlStations)
		{
			ControlStation.UniqueControlID stationID = station.GetComponent<ControlStation>().uniqueControlID;
			if (stationID != ControlStation.UniqueControlID.None && !usedStations.Contains(stationID))
			{
				return;
			}
		}
		usedEveryStation = true;
		AchievementManager.UnlockAchievement(AchievementID.UseEveryStationInALevel, Number);
	}

	private string controlString(string controlBase)
	{
		return PlayerManager.ControlString(Number, controlBase, GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1PSavant);
	}
}
