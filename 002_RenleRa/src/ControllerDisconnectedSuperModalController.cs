/*
 * A player-specific modal that reorders itself among its siblings on start. While pollForInput is
 * set, it asks SuperModalManager to dismiss the matching modal when that player presses jump.
 */
using UnityEngine;

public class ControllerDisconnectedSuperModalController : MonoBehaviour
{
    public GameObject pressAButton;
    public PlayerNumber playerNumber;

    public bool pollForInput { get; set; }

    private void Awake()
    {
    }

    private void Start()
    {
        // Player2's modal goes last among siblings and Player1's goes to index 1; other players
        // keep their place.
        if (this.playerNumber == PlayerNumber.Player2)
        {
            this.transform.SetAsLastSibling();
        }
        else if (this.playerNumber == PlayerNumber.Player1)
        {
            this.transform.SetSiblingIndex(1);
        }
    }

    private void Update()
    {
        // The player's own jump button closes the modal.
        if (this.pollForInput && Controls.GetButtonDown(PlayerManager.ControlString(this.playerNumber, Controls.ControlJumpBaseName)))
        {
            // Any player other than Player1 dismisses the player-two modal.
            if (this.playerNumber == PlayerNumber.Player1)
            {
                SuperModalManager.SharedInstance.DismissPlayerOneSuperModal();
            }
            else
            {
                SuperModalManager.SharedInstance.DismissPlayerTwoSuperModal();
            }
        }
    }
}
