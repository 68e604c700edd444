/*
 * Plays the intro and loop sounds together when raw fire input starts, and stops the loop and
 * plays the outro when it ends. The firing flag makes each edge trigger only once.
 */
using UnityEngine;

public class Turret3PartAudio : MonoBehaviour
{
    public AudioSource audioIntro;
    public AudioSource audioLoop;
    public AudioSource audioOutro;
    
    private bool firing;
    private TurretCannonInputModuleController inputController;
    
    private void Awake()
    {
        inputController = GetComponent<TurretCannonInputModuleController>();
    }

    private void Update()
    {
        // Raw input is used here, so the sustain window of rapid pressing does not keep the loop
        // playing.
        if (inputController.CanFireRaw() && !firing)
        {
            firing = true;
            this.audioIntro.Play();
            this.audioLoop.Play();
        }
        else if (!inputController.CanFireRaw() && firing)
        {
            firing = false;
            this.audioLoop.Stop();
            this.audioOutro.Play();
        }
    }
}
