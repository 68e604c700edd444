using UnityEngine;

/// <summary>
/// Plays the bomb drop audio when triggered from an animation event.
/// </summary>
public class BombDropAudio : MonoBehaviour
{
    public AudioSource bombDropAudioSource;


    #region Mecanim API

    // These are called from the bomb drop mecanim.

    private void MecanimEventBombDropAudio()
    {
        if (bombDropAudioSource != null)
        {
            bombDropAudioSource.Play();
        }
    }

    #endregion

}
