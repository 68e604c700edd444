/*
 * Fills the first-player rebinding screen from the cInput table and wires each binding button to
 * start a rebind. updateButtonLayout walks every cInput row whose name contains "1P" but not
 * "Savant". It pairs the n-th such row with the n-th entry of controllerButtonGos and writes
 * columns 2 and 1 of the row into that entry's first and second button. Each button gets its
 * EventTrigger only once, so the method can be rerun after a reset to refresh labels without
 * stacking handlers. ResetInputsButtonPressed restores player-one defaults and then redraws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Controller1PViewController : ControllerViewController
{
    protected override void updateButtonLayout()
    {
        // Drops any reference to an earlier press-a-button modal; the Submit handlers set it again
        // when a rebind begins.
        keyPressModalController = null;

        // Counts matched rows only, so controllerButtonGos must list the entries in the same order
        // as the matching cInput rows and hold at least one entry per matched row, each with at
        // least two Buttons.
        int controllerIndex = 0;
        for (int i = 0; i < cInput.length; i++)
        {
            if (cInput.GetText(i, 0).Contains("1P") && !cInput.GetText(i, 0).Contains("Savant"))
            {
                // A copy of i for the closures: a for-loop variable is shared across iterations,
                // so capturing i directly would make every handler see its final value.
                int cachedN = i;

                Button[] controllerButtons = controllerButtonGos[controllerIndex].GetComponentsInChildren<Button>();
                GameObject p2controltext = controllerButtons[1].gameObject;
                GameObject p2controltext2 = controllerButtons[0].gameObject;

                p2controltext2.GetComponentInChildren<Text>().text = cInput.GetText(i, 2);
                p2controltext.GetComponentInChildren<Text>().text = cInput.GetText(i, 1);
                // Handlers are added only when no EventTrigger exists yet, while the labels above
                // are refreshed on every call.
                if (p2controltext2.GetComponent<EventTrigger>() == null)
                {
                    EventTrigger trigger = p2controltext2.AddComponent<EventTrigger>();
                    trigger.delegates = new List<EventTrigger.Entry>();
                    EventTrigger.Entry entry1 = createEventTriggerEntry((eventData) =>
                    {
                        // Ignored while cInput is already scanning, so a second Submit cannot
                        // start another rebind.
                        if (!cInput.scanning)
                        {
                            Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();

                            // The rebind and its prompt modal start on the next frame, after the
                            // current Submit event has been handled.
                            StartCoroutine(CoroutineUtilities.WaitForNextFrame(() =>
                            {
                                cInput.ChangeKey(cInput.GetText(cachedN), 2, false, false, true, true, false);
                                keyPressModalController = showModalMessage(eventData.selectedObject, localize("GUI.ControlsMenu.PressButton"));
                            }));
                        }
                    }, EventTriggerType.Submit);
                    EventTrigger.Entry entry2 = createEventTriggerEntry((eventData) =>
                    {
                        if (!cInput.scanning)
                        {
                            OnCancel(eventData);
                        }
                    }, EventTriggerType.Cancel);
                    EventTrigger.Entry entry3 = createEventTriggerEntry((eventData) =>
                    {
                        OnMove(eventData);
                    }, EventTriggerType.Move);
                    // Entries are registered in the order Move, Submit, Cancel.
                    trigger.delegates.Add(entry3);
                    trigger.delegates.Add(entry1);
                    trigger.delegates.Add(entry2);
                }
                
                if (p2controltext.GetComponent<EventTrigger>() == null)
                {
                    EventTrigger trigger = p2controltext.AddComponent<EventTrigger>();
                    trigger.delegates = new List<EventTrigger.Entry>();
                    EventTrigger.Entry entry1 = createEventTriggerEntry((eventData) =>
                    {
                        if (!cInput.scanning)
                        {
                            Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                            StartCoroutine(CoroutineUtilities.WaitForNextFrame(() =>
                            {
                                // The second button rebinds column 1, with a different set of
                                // flags from the first button's column 2 call.
                                cInput.ChangeKey(cInput.GetText(cachedN), 1, false, false, false, false, true);
                                keyPressModalController = showModalMessage(eventData.selectedObject, localize("GUI.ControlsMenu.PressButton"));
                            }));
                        }
                    }, EventTriggerType.Submit);
                    EventTrigger.Entry entry2 = createEventTriggerEntry((eventData) =>
                    {
                        if (!cInput.scanning)
                        {
                            OnCancel(eventData);
                        }
                    }, EventTriggerType.Cancel);
                    EventTrigger.Entry entry3 = createEventTriggerEntry((eventData) =>
                    {
                        OnMove(eventData);
                    }, EventTriggerType.Move);
                    trigger.delegates.Add(entry3);
                    trigger.delegates.Add(entry1);
                    trigger.delegates.Add(entry2);
                }
                controllerIndex++;
            }
        }
    }

    public override void ResetInputsButtonPressed(BaseEventData eventData)
    {
        base.ResetInputsButtonPressed(eventData);
        // Defaults are restored before updateButtonLayout so the labels show the reset bindings.
        ControlsInit.ResetPlayer1ToDefaults ();
        updateButtonLayout();
    }
}
