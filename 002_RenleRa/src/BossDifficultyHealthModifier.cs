/*
 * Component exposing one read-only value taken from a shared difficulty constant.
 */
using UnityEngine;

public class BossDifficultyHealthModifier : MonoBehaviour {
	public float easyHealthModifier {
		get { return DifficultyConstants.BossEnemyHealthModifierEasyMode; }
	}
}
