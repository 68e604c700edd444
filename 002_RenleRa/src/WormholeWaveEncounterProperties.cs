/*
 * Builds a fixed list of waves from designer slots instead of random rolls. Each wave has five
 * slots, and each slot names one of seven attack group prefabs by letter, or None. GetAttackWaves
 * turns every wave into a SpawnableAttackWave whose groups hold the prefab lists returned by each
 * chosen prefab's WaveAttackGroupController. The component's own weight is exposed through
 * IWeighted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WormholeWaveEncounterProperties : MonoBehaviour, IWeighted
{
    /// <summary>
    /// None marks an empty slot; getAttackGroup maps each other letter to the attackGroup field
    /// with the same letter.
    /// </summary>
    public enum AttackGroupSection
    {
        None,
        A,
        B,
        C,
        D,
        E,
        F,
        G,
    }

    [Serializable]
    public class AttackWaveItem
    {
        /// <summary>
        /// Slots are read in order from 1 to 5, so their order sets the order of groups in the
        /// wave, and the same letter may appear in several slots.
        /// </summary>
        public AttackGroupSection waveItem1;
        public AttackGroupSection waveItem2;
        public AttackGroupSection waveItem3;
        public AttackGroupSection waveItem4;
        public AttackGroupSection waveItem5;
    }

    public GameObject attackGroupA;
    public GameObject attackGroupB;
    public GameObject attackGroupC;
    public GameObject attackGroupD;
    public GameObject attackGroupE;
    public GameObject attackGroupF;
    public GameObject attackGroupG;
    public float weight = 1f;
    public AttackWaveItem[] waves;

    public SpawnableAttackWave[] GetAttackWaves()
    {
        // Holds one SpawnableAttackWave for each configured wave, in the same order.
        SpawnableAttackWave[] spawnableAttackWaves = new SpawnableAttackWave[this.waves.Length];
        for (int i = 0; i < this.waves.Length; i++)
        {
            AttackWaveItem possibleAttackWave = this.waves[i];

            // Example: slots A, None, C, None, A give three groups, built from attackGroupA,
            // attackGroupC and attackGroupA in that order.
            List<GameObject> attackGroups = this.getAttackGroupsInWave(possibleAttackWave);

            SpawnableAttackWave spawnableAttackWave = new SpawnableAttackWave(attackGroups.Count);

            for (int j = 0; j < attackGroups.Count; j++)
            {
                GameObject attackGroupPrefab = attackGroups[j];
                WaveAttackGroupController waveAttackConctroller = attackGroupPrefab.GetComponent<WaveAttackGroupController>();
                spawnableAttackWave.attackGroups[j] = new SpawnableAttackWave.SpawnableAttackGroup(waveAttackConctroller.GetAttackGroupPrefabs());
            }

            spawnableAttackWaves[i] = spawnableAttackWave;
        }

        return spawnableAttackWaves;
    }

    private List<GameObject> getAttackGroupsInWave(AttackWaveItem waveItem)
    {
        List<GameObject> attackGroups = new List<GameObject>();

        if (waveItem.waveItem1 != AttackGroupSection.None)
        { 
            attackGroups.Add(this.getAttackGroup(waveItem.waveItem1));
        }

        if (waveItem.waveItem2 != AttackGroupSection.None)
        { 
            attackGroups.Add(this.getAttackGroup(waveItem.waveItem2));
        }

        if (waveItem.waveItem3 != AttackGroupSection.None)
        { 
            attackGroups.Add(this.getAttackGroup(waveItem.waveItem3));
        }

        if (waveItem.waveItem4 != AttackGroupSection.None)
        { 
            attackGroups.Add(this.getAttackGroup(waveItem.waveItem4));
        }

        if (waveItem.waveItem5 != AttackGroupSection.None)
        { 
            attackGroups.Add(this.getAttackGroup(waveItem.waveItem5));
        }

        // A wave with every slot set to None throws instead of yielding an empty wave.
        if (attackGroups.Count == 0)
        { 
            throw new Exception("Attack wave has no valid attack groups assigned");
        }

        return attackGroups;
    }

    private GameObject getAttackGroup(AttackGroupSection section)
    {
        GameObject attackGroup = null;

        switch (section)
        {
            case AttackGroupSection.A:
                attackGroup = this.attackGroupA;
                break;

            case AttackGroupSection.B:
                attackGroup = this.attackGroupB;
                break;

            case AttackGroupSection.C:
                attackGroup = this.attackGroupC;
                break;

            case AttackGroupSection.D:
                attackGroup = this.attackGroupD;
                break;

            case AttackGroupSection.E:
                attackGroup = this.attackGroupE;
                break;

            case AttackGroupSection.F:
                attackGroup = this.attackGroupF;
                break;

            case AttackGroupSection.G:
                attackGroup = this.attackGroupG;
                break;
        }

        // A letter whose prefab field is unassigned throws with the letter's name. None never
        // reaches here from getAttackGroupsInWave, but it would also throw, since no case sets a
        // prefab for it.
        if (attackGroup == null)
        {
            throw new Exception(string.Format("Attack group {0} not specified", section));
        }

        return attackGroup;
    }

    public float weightValue { get { return this.weight; } }
}
