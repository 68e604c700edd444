using UnityEngine;

public class DialogTrigger : MonoBehaviour
{
    public float delay;
    public string[] dialogKeys;

    public void TriggerDialog()
    {
        // Strings are looked up now, so a delayed show uses the language active at trigger time.
        string[] textItems = new string[dialogKeys.Length];
        for (int i = 0; i < dialogKeys.Length; i++)
        {
            textItems[i] = Localizer.SharedInstance.GetStringValue(dialogKeys[i]);
        }

        System.Action delayedAction = () =>
        {
            // Always dismisses itself after the last item, with no completion handler.
            DialogBox.SharedSceneInstance.StartTextSequence(textItems, true, null);
        };

        // If we have a delay defined, run this action as a Coroutine.
        if (delay > 0)
        {
            CoroutineTimer.RunTimer(delay, gameObject, delayedAction);
        }
        else
        {
            // Otherwise, just invoke the action immediately.
            delayedAction();
        }
    }
}
