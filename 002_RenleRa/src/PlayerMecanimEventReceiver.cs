/*
 * Plays footstep and ladder-climb sounds when the animation system calls its MecanimEvent methods
 * by name, randomizing each sound's pitch before playing it. Awake caches the PitchRandomizer of
 * each assigned AudioSource, so the callbacks do no component lookups.
 */
using UnityEngine;

public class PlayerMecanimEventReceiver : MonoBehaviour
{
    // audio
    public AudioSource audioFootstepL;
    public AudioSource audioFootstepR;
    public AudioSource audioLadderUpL;
    public AudioSource audioLadderUpR;

    private PitchRandomizer audioFootstepLPitchRandomizer;
    private PitchRandomizer audioFootstepRPitchRandomizer;
    private PitchRandomizer audioLadderUpLPitchRandomizer;
    private PitchRandomizer audioLadderUpRPitchRandomizer;

    void Awake()
    {
        // Each lookup is skipped for an unassigned source, which leaves its randomizer null; the
        // play helper then returns early for that sound.
        if (audioFootstepL != null)
        {
            audioFootstepLPitchRandomizer = audioFootstepL.GetComponent<PitchRandomizer>();
        }
        if (audioFootstepR != null)
        {
            audioFootstepRPitchRandomizer = audioFootstepR.GetComponent<PitchRandomizer>();
        }

        if (audioLadderUpL != null)
        {
            audioLadderUpLPitchRandomizer = audioLadderUpL.GetComponent<PitchRandomizer>();
        }
        if (audioLadderUpR != null)
        {
            audioLadderUpRPitchRandomizer = audioLadderUpR.GetComponent<PitchRandomizer>();
        }
    }

    // audio
    void MecanimEventPlayFootstepL()
    {
        mecanimEventRandomizePitchandPlay(audioFootstepL, audioFootstepLPitchRandomizer);
    }

    void MecanimEventPlayFootstepR()
    {
        mecanimEventRandomizePitchandPlay(audioFootstepR, audioFootstepRPitchRandomizer);
    }

    void MecanimEventPlayLadderUpL()
    {
        mecanimEventRandomizePitchandPlay(audioLadderUpL, audioLadderUpLPitchRandomizer);
    }

    void MecanimEventPlayLadderUpR()
    {
        mecanimEventRandomizePitchandPlay(audioLadderUpR, audioLadderUpRPitchRandomizer);
    }

    // util functions
    private void mecanimEventRandomizePitchandPlay(AudioSource audioSource, PitchRandomizer pitchRandomizer)
    {
        // to access this nothing should be null
        if (audioSource == null)
        {
            return;
        }

        // Only the source is null-checked, so every assigned source needs a PitchRandomizer
        // component on the same object.
        pitchRandomizer.RandomizePitch();
        audioSource.Play();
    }
}
