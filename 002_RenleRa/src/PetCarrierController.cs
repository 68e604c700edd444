using System;
using UnityEngine;

public class PetCarrierController : MonoBehaviour
{
    // Cat can only be picked up by P1 on top of the station
    private static readonly string InputActionFire = PlayerManager.ControlString(PlayerNumber.Player1, Controls.ControlFireBaseName, false);
    private static readonly float ControlBubbleDelay = 1.0f;
    private static readonly Vector3 ControlBubbleOffset = new Vector3(0, 2.4f, 5);
    private static readonly Vector3 SmokeOffset = Vector3.forward * 5;

    public event Action<GameObject> PetCarrierTriggeredEvent;

    public GameObject smokePrefab;
    public GameObject visualRepresentation;
    public GameObject appearParticlesPrefab;
    public GameObject controlBubblePrefab;
    
    private ControlBubbleController controlBubbleController;

    void Start()
    {
        // The appear effect is delayed by 0.1 s, and its sound plays only if the prefab has an
        // AudioSource.
        CoroutineTimer.RunTimer(0.1f, gameObject, () => {
#pragma warning disable 618
            GameObject particlesEffect = Instantiate(appearParticlesPrefab, visualRepresentation.transform.position, Quaternion.identity) as GameObject;
#pragma warning restore 618
            AudioSource audio;
            if (particlesEffect.GetComponent<AudioSource>(out audio))
            {
                audio.Play();
            }
        });
        
        CoroutineTimer.RunTimer(ControlBubbleDelay, gameObject, () => {
#pragma warning disable 618
            // Show control bubble so player knows "Press A". Do this after a delay so it doesn't overlap dialog.
            GameObject controlBubbleInstance = Instantiate(controlBubblePrefab, visualRepresentation.transform.position + ControlBubbleOffset, Quaternion.identity) as GameObject;
#pragma warning restore 618
            controlBubbleController = controlBubbleInstance.GetComponent<ControlBubbleController>();
            controlBubbleController.Setup(ControlBubbleController.BubbleType.Open, PlayerNumber.Player1);
            controlBubbleController.state = ControlBubbleController.State.VisibleBounce;
        });
    }

    /// <summary>
    /// Fires every frame it is pressed while a player checker overlaps, so repeated presses raise
    /// the event and spawn smoke again.
    /// </summary>
    void OnTriggerStay(Collider other)
	{
		if(other.CompareTag("PlayerChecker") && Controls.GetButtonDown(InputActionFire))
		{
            GameObject.Instantiate(smokePrefab, visualRepresentation.transform.position + SmokeOffset, Quaternion.identity);

            if (PetCarrierTriggeredEvent != null) {
                PetCarrierTriggeredEvent(gameObject);
            }

            // The bubble exists only after ControlBubbleDelay; a press before that leaves nothing
            // to hide.
            if (controlBubbleController != null)
            {
                controlBubbleController.destroyWhenAnimationFinished = true;
                controlBubbleController.state = ControlBubbleController.State.Hidden;
            }
        }
	}

    void OnDestroy()
    {
        // We need to destroy the visual representation too because the alien gets tracked
        // by the gameobject we put on the character.
        Destroy(visualRepresentation);
    }
}
