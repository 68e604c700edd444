/*
 * Starts the exit sound after audioExitDelay seconds when this object first starts.
 */
using UnityEngine;

public class WormholeExitEffectsController : MonoBehaviour
{
    public AudioSource audioExit;
    public float audioExitDelay;
    
    // Use this for initialization
    void Start()
    {
        this.audioExit.PlayDelayed(this.audioExitDelay);
    }
}
