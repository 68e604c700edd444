/*
 * Lets a user-controlled player open presents it stands over. Trigger callbacks keep
 * collidingPresents and availablePresent current and subscribe to each present's will-open event.
 * Update shows a control bubble while opening is possible. When useItem is set, Update opens the
 * present if it targets nobody or this player and shakes it otherwise, then starts a 0.2 second
 * cooldown. The item from an opened present reaches CarryItems through the finish callback. After
 * the first opening, hasOpenedPresent stays true and Update stops managing the bubble.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerPresentHandler : PlayerScript
{
    private GameObject availablePresent = null;

    /// <summary>
    /// PlayerInputController writes this every LateUpdate, and Update here reads it.
    /// </summary>
    public bool useItem { get; set; }

    public Transform controlBubbleParentTransform;
    public GameObject controlBubblePrefab;
    private Transform _controlBubbleTransform;
    /// <summary>
    /// Creates the bubble lazily on first access, hidden and set up for this player's number. Every
    /// access also moves it to controlBubbleParentTransform and reparents it there, so reading this
    /// property has side effects.
    /// </summary>
    private Transform controlBubbleTransform
    {
        get
        {
            if (_controlBubbleTransform == null)
            {
                GameObject controlBubbleObject = Instantiate(controlBubblePrefab, Vector3.zero, Quaternion.identity) as GameObject;
                controlBubbleObject.GetComponent<ControlBubbleController>().Setup(ControlBubbleController.BubbleType.Open, playerController.Number);
                controlBubbleObject.GetComponent<ControlBubbleController>().state = ControlBubbleController.State.Hidden;
                _controlBubbleTransform = controlBubbleObject.GetComponent<Transform>();
            }

            _controlBubbleTransform.position = controlBubbleParentTransform.position;
            _controlBubbleTransform.SetParent(controlBubbleParentTransform, true);
            return _controlBubbleTransform;
        }
    }

    private bool canOpenPresent = true;
    /// <summary>
    /// Holds the presents whose triggers the player is inside, sorted nearest first. Only its count
    /// is used, to decide whether the bubble shows.
    /// </summary>
    private List<GameObject> collidingPresents = new List<GameObject>();
    private bool hasOpenedPresent = false;

    private static readonly float PresentOpenCooldownTime = 0.2f;

    void Update()
    {
        // handle showing control bubble if in the right state
        if (playerController.Type == PlayerType.User && !hasOpenedPresent)
        {
            // The bubble shows only when there is no cooldown, the hands are empty, at least one
            // present overlaps and no station is in use.
            if (canOpenPresent && carryItems.currentCarryState == CarryItems.CarryState.Empty && collidingPresents.Count > 0 && !operateControls.usingStation)
            {
                controlBubbleTransform.GetComponent<ControlBubbleController>().state = ControlBubbleController.State.Visible;
            }
            else
            {
                if (_controlBubbleTransform != null)
                {
                    _controlBubbleTransform.GetComponent<ControlBubbleController>().state = ControlBubbleController.State.Hidden;
                }
            }
        }

        // handle presents
        if (availablePresent != null)
        {
            if (useItem && canOpenPresent && carryItems.currentCarryState == CarryItems.CarryState.Empty)
            {
                PresentController presentController = availablePresent.GetComponent<PresentController>();
                
                // if the target is none or the current player is the target play normally
                if (presentController.targetPlayerNumber == PlayerNumber.PlayerNone || presentController.targetPlayerNumber == playerController.Number)
                {
                    hasOpenedPresent = true;
                    
                    if (_controlBubbleTransform != null)
                    {
                        ControlBubbleController controlBubbleController = _controlBubbleTransform.GetComponent<ControlBubbleController>();
                        controlBubbleController.destroyWhenAnimationFinished = true;
                        controlBubbleController.state = ControlBubbleController.State.Hidden;
                    }
                    // Dropping the reference means a later access to controlBubbleTransform builds
                    // a fresh bubble, while the old one destroys itself after its hide animation.
                    _controlBubbleTransform = null;
                    
                    presentNoLongerAvailable(availablePresent);
                    
                    presentController.OpenPresent(openPresentFinishedHandler);
                    
                    GetComponent<PlayerAnimator>().PlayPresentOpenAnimation();
                    
                    availablePresent = null;
                }
                else
                {
                    // otherwise we shake the present
					presentController.Shake();
                }

                // set open present cooldown
                canOpenPresent = false;
                // The cooldown is set in both branches, so a held fire button opens or shakes at
                // most once every 0.2 seconds.
                CoroutineTimer timer = new CoroutineTimer(PresentOpenCooldownTime);
                timer.Start(gameObject, () =>
                {
                    canOpenPresent = true;
                });
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // if we are colliding with a present we can open it. if we press the button while we have an available present we open it
        if (other.CompareTag(Tags.Present))
        {
            presentAvailable(other.gameObject);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag(Tags.Present))
        {
            // Reassigning on every stay keeps a present available after another one is opened or
            // leaves. When several presents overlap, the last one reported wins.
            availablePresent = other.gameObject;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(Tags.Present))
        {
            // Clears availablePresent only when it is this present, so leaving one of two
            // overlapping presents keeps the other available.
            if (other.gameObject == availablePresent)
            {
                availablePresent = null;
            }

            presentNoLongerAvailable(other.gameObject);
        }
    }

    private void presentAvailable(GameObject present)
    {
        // add the present to the available local shelf
        collidingPresents.Add(present);

        // subscribe to the present events
        present.GetComponent<PresentController>().PresentWillOpenEvent += presentWillOpenEventHandler;

        // stable sorting order: farthest to nearest
        Vector3 playerPosition = selfTransform.position;
        // Sorts by squared distance in ascending order, nearest first; squared lengths give the
        // same order without square roots.
        collidingPresents.Sort(delegate(GameObject obj1, GameObject obj2)
            {
                float dist1sq = (obj1.GetComponent<Transform>().position - playerPosition).sqrMagnitude;
                float dist2sq = (obj2.GetComponent<Transform>().position - playerPosition).sqrMagnitude;
                return dist1sq.CompareTo(dist2sq);
            });
    }

    private void presentNoLongerAvailable(GameObject present)
    {
        // the present no longer is able to use
        collidingPresents.Remove(present);

        // unsubscribe from the present events
        present.GetComponent<PresentController>().PresentWillOpenEvent -= presentWillOpenEventHandler;
    }

    // present event subscriptions
    private void presentWillOpenEventHandler(GameObject present)
    {
        // the present no longer is able to use, remove it
        presentNoLongerAvailable(present);
    }

    /// <summary>
    /// The present calls this when opening finishes, and the item is passed to CarryItems to pick
    /// up.
    /// </summary>
    private void openPresentFinishedHandler(GameObject itemFromPresent)
    {
        carryItems.PickUpItem(itemFromPresent, true);
    }
}
