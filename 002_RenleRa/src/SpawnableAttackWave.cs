/*
 * Holds one wave's attack groups, each a list of prefabs, in a fixed-size array sized at
 * construction and filled by index afterwards.
 */
using System.Collections.Generic;
using UnityEngine;


public class SpawnableAttackWave
{
	public SpawnableAttackGroup[] attackGroups;

	public SpawnableAttackWave(int numberOfAttackGroups)
	{
		attackGroups = new SpawnableAttackGroup[numberOfAttackGroups];
	}
	
	public class SpawnableAttackGroup
	{
		public List<GameObject> attackGroupPrefabs;
		
		public SpawnableAttackGroup(List<GameObject> attackGroupPrefabs)
		{
			this.attackGroupPrefabs = attackGroupPrefabs;
		}
	}
}
