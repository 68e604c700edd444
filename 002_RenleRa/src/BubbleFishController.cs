/*
 * Ties the bubble sound to the shoot cycle of the ShootCommand on the same GameObject. The sound
 * starts when the Shoot state is left and stops once the final burst enters PostShoot.
 */
using UnityEngine;

/// <summary>
/// Simple class for controlling the Bubble Fish(Angler Fish) bullet behaviour.
/// </summary>
public class BubbleFishController : MonoBehaviour
{
    public AudioSource bubbleAudioSource;

    #region Unity Event Functions

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps handlers from stacking across
        // enable cycles.
        GetComponent<ShootCommand>().EnteredShootStateEvent += enteredShootStateEventHandler;
        GetComponent<ShootCommand>().ExitedShootStateEvent += exitedShootStateEventHandler;

    }

    private void OnDisable()
    {
        GetComponent<ShootCommand>().EnteredShootStateEvent -= enteredShootStateEventHandler;
        GetComponent<ShootCommand>().ExitedShootStateEvent -= exitedShootStateEventHandler;
    }

    #endregion


    #region Shoot Command Event Handlers

    private void exitedShootStateEventHandler(GameObject sender, ShootCommand.ShootState state, int? currentBurstIndex, int? totalBurstCount)
    {
        if(state == ShootCommand.ShootState.Shoot)
        {
            this.bubbleAudioSource.Play();
        }
    }

    private void enteredShootStateEventHandler(GameObject sender, ShootCommand.ShootState state, int? currentBurstIndex, int? totalBurstCount)
    {
        // Both nullable burst values must be set for PostShoot, since .Value throws when either is
        // null. With totalBurstCount 3, the sound stops only at currentBurstIndex 2.
        if(state == ShootCommand.ShootState.PostShoot && currentBurstIndex.Value == totalBurstCount.Value - 1)
        {
            this.bubbleAudioSource.Stop();
        }
    }

    #endregion
}
