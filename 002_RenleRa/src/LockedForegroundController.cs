/*
 * Drives a locked foreground's shake and unlock sequence: PlayLockedAnimation only shakes, while
 * PlayTransition triggers the opening animation, whose animation event MechanimEventClearFog
 * bursts the fog, hides the old fog after 0.7 seconds and raises TransitionHasFinishedEvent once
 * the explosion's duration has passed.
 */
using UnityEngine;

public class LockedForegroundController : MonoBehaviour 
{
    public ParticleSystem fog;
    public ParticleSystem fogExplosion;
    public ParticleSystem sparkleParticles;

    public AudioSource audioShake;
    public AudioSource audioPreOpen;
    public AudioSource audioOpen;

    public float audioPreOpenDelay;

    /// <summary>
    /// Set in Awake; both play methods rely on it being assigned before they are called.
    /// </summary>
    private Animator animator;

    public delegate void TransitionHasFinished(GameObject sender);
    public event TransitionHasFinished TransitionHasFinishedEvent;

    private static readonly float DelayTime = 0.01f;
    private static readonly float OldFlogClearTime = 0.7f;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void PlayLockedAnimation()
    {
        animator.SetTrigger("ShakeLock");
        audioShake.Play();
    }

    public void PlayTransition()
    {
        //Need tiny delay before playing animation or it wont play (known unity bug)
        CoroutineTimer.RunTimer( LockedForegroundController.DelayTime, gameObject, () => { 
            animator.SetTrigger("ShakeLockAndOpen"); 
        });
        // Started right away rather than inside the timer, so its delay counts from this call, not
        // from the animation trigger.
        audioPreOpen.PlayDelayed(audioPreOpenDelay);
    }

    //Called from animation
    public void MechanimEventClearFog()
    {
        fogExplosion.gameObject.SetActive(true);
        sparkleParticles.gameObject.SetActive(true);
        audioOpen.Play();
        CoroutineTimer.RunTimer( LockedForegroundController.OldFlogClearTime, gameObject, () =>
            {
                fog.gameObject.SetActive(false);
            });

        // Waits for the explosion system's duration, so listeners hear of the finish after one
        // explosion cycle; the null check skips raising the event when nobody subscribed.
        CoroutineTimer.RunTimer( fogExplosion.duration, gameObject, () =>
            {
                if ( TransitionHasFinishedEvent != null )
                {
                    TransitionHasFinishedEvent.Invoke(gameObject);
                }
            });
    }
}
