/*
 * Shows a station's persistent control bubble after two delays: first the inspector timer started
 * in Start, then a fixed two seconds. The same happens again on every MacGuffin acquired event.
 * The bubble appears only if the LevelDetails HUD settings allow it and the player has not
 * dismissed it.
 */
using UnityEngine;

public class ShowMapBubbleX : MonoBehaviour {
    public CoroutineTimer showBubbleTimer;

    private static readonly float DelayBeforeShowingPopup = 2.0f;

    bool bubbleShown;

    void Start()
    {
        showBubbleTimer.Start(gameObject, showBubble);
    }

    void OnEnable()
    {
        // Added here and removed in OnDisable, so a disabled object does not react to MacGuffin
        // events.
        EventManager.SharedInstance.AddListener<MacGuffinAcquiredEvent>(macGuffinAcquiredEventHandler);
    }

    void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<MacGuffinAcquiredEvent>(macGuffinAcquiredEventHandler);
    }

    void showBubble()
    {
        var controlStation = GetComponent<ControlStation>();

        if (GameObject.FindWithTag("LevelDetails") != null && GameObject.FindWithTag("LevelDetails").GetComponent<LevelDetailsContainer>().hudProperties.showMapBubble)
        {
            // Each call makes its own timer, so repeated events can queue several pending checks.
            // The dismissal check runs when each one fires.
            var timer = new CoroutineTimer(DelayBeforeShowingPopup);
            timer.Start(gameObject,
                () => {
                    if (!controlStation.controlBubbleDismissed)
                    {
                        controlStation.ShowPersistentControlBubble();
                    }
                });
        }
    }

    void macGuffinAcquiredEventHandler(MacGuffinAcquiredEvent e)
    {
        showBubble();
    }
}
