/*
 * Gives each capsule's Animator a random IdleSpeed float between 0.85 and 1.1 on Awake.
 */
using UnityEngine;

public class RandomizeCapsuleIdleSpeed : MonoBehaviour {
    private static readonly float minIdleSpeed = 0.85f;
    private static readonly float maxIdleSpeed = 1.1f;

    private void Awake()
    {
        GetComponent<Animator>().SetFloat("IdleSpeed", Random.Range(minIdleSpeed, maxIdleSpeed));
    }
}
