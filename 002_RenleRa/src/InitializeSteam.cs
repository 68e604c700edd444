/*
 * Initializes the achievement and statistics managers when this object wakes.
 */
using UnityEngine;

public class InitializeSteam : MonoBehaviour {
	
	void Awake()
	{
		AchievementManager.Initialize();
		StatisticsManager.Initialize();
	}
}
