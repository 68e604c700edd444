/*
 * Turns designer-set wave templates into concrete, randomly rolled waves for one, two or three
 * collected MacGuffins. Each template gives a range for how many groups a wave has and a weighted
 * list of group prefabs. Every call rolls the count and picks each group anew, so two calls can
 * give different waves. The component and each AttackGroupContainer expose their weight through
 * IWeighted.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class WaveEncounterProperties : MonoBehaviour, IWeighted
{
	public AttackWave[] oneMacGuffinAttackWaves;
	public AttackWave[] twoMacGuffinAttackWaves;
	public AttackWave[] threeMacGuffinAttackWaves;
	public float weight = 1f;
	public SpawnableAttackWave[] GetAttackWaves(int numberOfMacGuffinsCollected)
	{
		// Any count outside 1 to 3 throws here, so the selection below always lands on one of the
		// three arrays.
		if (numberOfMacGuffinsCollected < 1 ||
		    numberOfMacGuffinsCollected > 3) { throw new Exception("Cannot get attack groups with for " + numberOfMacGuffinsCollected + " collected MacGuffins"); }

		AttackWave[] possibleAttackWaves = null;
		if (numberOfMacGuffinsCollected == 1) { possibleAttackWaves = oneMacGuffinAttackWaves; }
		else if (numberOfMacGuffinsCollected == 2) { possibleAttackWaves = twoMacGuffinAttackWaves; }
		else if (numberOfMacGuffinsCollected == 3) { possibleAttackWaves = threeMacGuffinAttackWaves; }
		
		SpawnableAttackWave[] spawnableAttackWaves = new SpawnableAttackWave[possibleAttackWaves.Length];
		for (int i = 0; i < possibleAttackWaves.Length; i++)
		{
			AttackWave possibleAttackWave = possibleAttackWaves[i];
			
			int numberOfAttackGroupsInWave = possibleAttackWave.numberOfAttackGroupsRange.RandomValueInclusive();
			SpawnableAttackWave spawnableAttackWave = new SpawnableAttackWave(numberOfAttackGroupsInWave);

			for (int j = 0; j < numberOfAttackGroupsInWave; j++)
			{				
				// A wave of three groups makes three independent weighted picks, so the same group
				// can appear more than once. What gets stored is the prefab list that the picked
				// group's WaveAttackGroupController returns, not the group prefab itself.
				GameObject attackGroupPrefab = possibleAttackWave.possibleAttackGroups.RandomWeightedValue().attackGroup;
				WaveAttackGroupController waveAttackConctroller = attackGroupPrefab.GetComponent<WaveAttackGroupController>();
				spawnableAttackWave.attackGroups[j] = new SpawnableAttackWave.SpawnableAttackGroup(waveAttackConctroller.GetAttackGroupPrefabs());
			}

			spawnableAttackWaves[i] = spawnableAttackWave;
		}
		
		return spawnableAttackWaves;
	}

	[Serializable]
	public class AttackGroupContainer : IWeighted
	{
		public GameObject attackGroup;
		public float weight = 1f;

		public float weightValue { get { return this.weight; } }
	}
	
	[Serializable]
	public class AttackWave
	{
		public Rangei numberOfAttackGroupsRange;
		public AttackGroupContainer[] possibleAttackGroups;
	}

	public float weightValue { get { return this.weight; } }
}
