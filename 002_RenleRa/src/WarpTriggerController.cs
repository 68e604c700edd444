/*
 * Tracks the on/off state of one warp trigger through its button. When the button reports
 * Triggered or NotTriggered, the controller sets triggered, toggles the thumb and rainbow visuals,
 * and starts or stops the particles. Every state change is passed on through
 * WarpTriggerButtonStateChangedEvent. The button is supplied by PlaceholderReplaced, which must
 * run before SetPermanentlyTriggered.
 */
using UnityEngine;

public class WarpTriggerController : MonoBehaviour, IPlaceholderReplacementNotificationHandler
{
    public delegate void WarpTriggerButtonStateChangedEventHandler();
    public event WarpTriggerButtonStateChangedEventHandler WarpTriggerButtonStateChangedEvent;

    public GameObject buttonPlaceholder;

    public GameObject thumbPlane;
    public GameObject rainbowPlanes;
    public ParticleSystem[] triggeredParticles;

    /// <summary>
    /// Only the Triggered and NotTriggered states change this value; any other state leaves it
    /// unchanged but still raises WarpTriggerButtonStateChangedEvent.
    /// </summary>
    public bool triggered { get; private set; }

    private GameObject button;

    public void SetAsRightTrigger()
    {
        Animator animator = GetComponent<Animator>();
        animator.SetBool("IsRight", true);
    }

    /// <summary>
    /// Locks the button on. An infinite triggered timer keeps it from timing out, and the state is
    /// forced off and then on. The handler is removed last, so later button changes no longer reach
    /// this controller.
    /// </summary>
    public void SetPermanentlyTriggered()
    {
        ButtonController buttonController = button.GetComponent<ButtonController>();
        buttonController.triggeredTimer.TimerDuration = float.PositiveInfinity;
        buttonController.SetButtonState(ButtonState.NotTriggered, false);
        buttonController.SetButtonState(ButtonState.Triggered, false);
        buttonController.ButtonStateChangedEvent -= buttonStateChangedEventHandler;
    }

    #region IPlaceholderReplacementNotificationHandler

    public void PlaceholderReplaced(GameObject placeholder, GameObject replacement)
    {
        if (placeholder == buttonPlaceholder)
        {
            button = replacement;
            button.GetComponent<ButtonController>().resetTimerIfHitWhileTriggered = true;
            button.GetComponent<ButtonController>().ButtonStateChangedEvent += buttonStateChangedEventHandler;
        }
    }

    #endregion

    private void buttonStateChangedEventHandler(GameObject button, ButtonState newState, ButtonState previousState)
    {
        if (newState == ButtonState.Triggered)
        {
            triggered = true;
            thumbPlane.SetActive(true);
            rainbowPlanes.SetActive(true);
            foreach (ParticleSystem particles in triggeredParticles)
            {
                particles.Play();
            }
        }
        else if (newState == ButtonState.NotTriggered)
        {
            triggered = false;
            thumbPlane.SetActive(false);
            rainbowPlanes.SetActive(false);
            foreach (ParticleSystem particles in triggeredParticles)
            {
                particles.Stop();
            }
        }

        if (WarpTriggerButtonStateChangedEvent != null)
        {
            WarpTriggerButtonStateChangedEvent();
        }
    }
}
