/*
 * Fills the rebinding screen for the cInput rows whose name contains "Savant" and wires each
 * binding button to start a rebind. The n-th matching row drives the n-th controllerButtonGos
 * entry: column 2 goes to its first button and column 1 to its second. EventTriggers with Move,
 * Submit and Cancel handlers are attached only when a button has none, so rerunning
 * updateButtonLayout refreshes labels without duplicating handlers. ResetInputsButtonPressed
 * restores these bindings to their defaults and redraws.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class ControllerSavantViewController : ControllerViewController
{
    protected override void updateButtonLayout()
    {
        // Forgets any earlier press-a-button modal; a Submit handler assigns a new one when a
        // rebind starts.
        keyPressModalController = null;

        // Counts only matching rows, so controllerButtonGos must have an entry for each, in table
        // order, each with at least two Buttons.
        int controllerIndex = 0;
        for (int i = 0; i < cInput.length; i++)
        {
            if (cInput.GetText(i, 0).Contains("Savant"))
            {
                // Per-iteration copy for the closures; the for-loop variable i is shared, so
                // capturing it would leave every handler with its final value.
                int cachedN = i;

                Button[] controllerButtons = controllerButtonGos[controllerIndex].GetComponentsInChildren<Button>();
                GameObject p2controltext = controllerButtons[1].gameObject;
                GameObject p2controltext2 = controllerButtons[0].gameObject;

                p2controltext2.GetComponentInChildren<Text>().text = cInput.GetText(i, 2);
                p2controltext.GetComponentInChildren<Text>().text = cInput.GetText(i, 1);
                // Handlers are attached once per button, while the label text is refreshed on
                // every call.
                if (p2controltext2.GetComponent<EventTrigger>() == null)
                {
                    EventTrigger trigger = p2controltext2.AddComponent<EventTrigger>();
                    trigger.delegates = new List<EventTrigger.Entry>();
                    EventTrigger.Entry entry1 = createEventTriggerEntry((eventData) =>
                    {
                        // No new rebind starts while cInput is already scanning.
                        if (!cInput.scanning)
                        {
                            Singleton<GUIAudioManager>.SharedInstance.PlayConfirm();
                            // Waits one frame, so the rebind and its prompt modal begin after the
                            // Submit event has been handled.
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
        // Defaults are restored before the redraw so the buttons show the reset bindings.
        ControlsInit.ResetSavantToDefaults();
        updateButtonLayout();
    }
}
