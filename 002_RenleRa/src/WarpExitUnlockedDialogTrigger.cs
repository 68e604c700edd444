/*
 * Plays its dialog each time WarpUnlockSequenceFinishedEvent fires while enabled, subscribing in
 * OnEnable and unsubscribing in OnDisable. No skip-after-death check applies.
 */
using UnityEngine;

public class WarpExitUnlockedDialogTrigger : DialogTrigger
{
    private void OnEnable()
    {
        EventManager.SharedInstance.AddListener<WarpUnlockSequenceFinishedEvent>(warpUnlockSequenceFinishedEventHandler);
    }

    private void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<WarpUnlockSequenceFinishedEvent>(warpUnlockSequenceFinishedEventHandler);
    }
    
    private void warpUnlockSequenceFinishedEventHandler(WarpUnlockSequenceFinishedEvent e)
    {
        TriggerDialog();
    }
}
