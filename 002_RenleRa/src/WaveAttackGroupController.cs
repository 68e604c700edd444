/*
 * Builds the prefab list for one attack group: each item adds its prefab a random number of times
 * drawn from its range, and on Hard difficulty that number can rise by one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MoreLinq;

public class WaveAttackGroupController : MonoBehaviour {

	[Serializable]
	public class WaveAttackGroupItem {
		public GameObject prefab;
		public Rangei amountToSpawnRange;
	}

	public WaveAttackGroupItem[] attackGroupItems;

	public List<GameObject> GetAttackGroupPrefabs() {
		List<GameObject> prefabs = new List<GameObject>();

		foreach (WaveAttackGroupItem attackGroupItem in attackGroupItems) {
			int amountToSpawn = attackGroupItem.amountToSpawnRange.RandomValueInclusive();
			amountToSpawn = difficultyAdjustedAmountToSpawn(amountToSpawn);

			for (int i = 0; i < amountToSpawn; i++) {
				prefabs.Add(attackGroupItem.prefab);
			}
		}

		return prefabs;
	}

	/// <summary>
	/// Adds one only on Hard, only when the rolled amount exceeds 1, and only if the probability
	/// check passes; e.g. 3 may become 4, but 1 stays 1. Without a campaign level the amount is
	/// unchanged.
	/// </summary>
	private int difficultyAdjustedAmountToSpawn(int originalAmountToSpawn) {
		GameObject campaignLevel = GameObject.FindWithTag(Tags.CampaignLevel);
		if (campaignLevel != null) {
			CampaignLevelController campaignLevelController = campaignLevel.GetComponent<CampaignLevelController>();
			if (campaignLevelController.launchOptions.difficulty == GameDifficulty.Hard &&
				originalAmountToSpawn > 1 &&
				MathUtilities.DecideFromProbability(DifficultyConstants.WaveAttackGroupProbabilityToSpawnAdditionalEnemyHardMode)) {

				return originalAmountToSpawn + 1;
			}
		}

		return originalAmountToSpawn;
	}
}
