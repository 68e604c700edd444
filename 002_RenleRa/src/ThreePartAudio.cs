/*
 * Sequences three audio sources as start, loop and ending. Begin stops all three, then starts the
 * initial and loop sources together. End stops only the loop before playing the ending, and
 * isPlaying reports the loop alone.
 */
using UnityEngine;

public class ThreePartAudio : MonoBehaviour {

    public AudioSource audioInitial;
    public AudioSource audioLoop;
    public AudioSource audioEnd;

    public void Begin() {
        Stop();
        audioInitial.Play();
        audioLoop.Play();
    }

    public void End() {
        if (audioLoop.isPlaying)
            audioLoop.Stop();
        audioEnd.Play();
    }

    public void Stop() {
        if (audioInitial.isPlaying)
            audioInitial.Stop();

        if (audioLoop.isPlaying)
            audioLoop.Stop();

        if (audioEnd.isPlaying)
            audioEnd.Stop();
    }

    public bool isPlaying {
        get {return audioLoop.isPlaying;}
    }
}
