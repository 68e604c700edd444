using System;
using UnityEngine;

/// <summary>
/// Randomize the MacGuffin friend animation speed
/// </summary>
public class RandomizeFriendMacGuffinAnimSpeed : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Randomizes the animator speed parameter to between 0 and 1 so the friends do not animate
        // in sync.
        base.gameObject.GetComponent<Animator>().SetFloat("AnimSpeed", UnityEngine.Random.Range(0f, 1f));
    }
}
