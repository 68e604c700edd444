/*
 * Plays its dialog whenever the sibling WormholeTileController raises
 * WormholeSequenceStartedEvent. It subscribes in OnEnable and unsubscribes in OnDisable, so a
 * disabled trigger stays silent.
 */
using UnityEngine;

public class WormholeDialogTrigger : DialogTrigger
{
    private void OnEnable()
    {
        GetComponent<WormholeTileController>().WormholeSequenceStartedEvent += wormholeSequenceStartedEventHandler;
    }

    private void OnDisable()
    {
        GetComponent<WormholeTileController>().WormholeSequenceStartedEvent -= wormholeSequenceStartedEventHandler;
    }

    private void wormholeSequenceStartedEventHandler()
    {
        TriggerDialog();
    }
}
