/*
 * Handles this player's trigger meeting the other player's PlayerChecker trigger. Every such
 * contact raises PlayersCollidedEvent. When both players are in the Move state, a love-touch plays
 * once for the pair: hearts spawn midway between the two player children, both animations play,
 * and PlayersLoveTouchedEvent is raised. The loveTouching flag is set on both handlers, so the
 * other handler's own trigger callback does not repeat the effect. Update clears the flag
 * afterwards.
 */
using UnityEngine;

public class PlayerInteractionHandler : MonoBehaviour
{
	public class PlayersCollidedEvent : GameEvent { }

	public class PlayersLoveTouchedEvent : GameEvent { }

	public bool loveTouching { get; private set; }

	public GameObject loveTouchHearts;

	public GameObject playerChild;

	private GameObject ship;
	private GameObject player;

	void Start()
	{
		ship = GameObject.FindWithTag(Tags.Ship);
		// This handler sits on a child object; the parent is the player whose animator and input
		// state are used.
		player = transform.parent.gameObject;
	}

	void Update()
	{
		if (loveTouching)
		{
			loveTouching = false;
		}
	}

    void OnTriggerEnter(Collider other)
    {
        // check collision with player
        if (other.CompareTag("PlayerChecker"))
        {
            EventManager.SharedInstance.Raise(new PlayersCollidedEvent());
        }

        if (other.CompareTag("PlayerChecker") && playerIsMoving(other))
        {
            handleLoveTouch(other);
        }
    }

	private void handleLoveTouch(Collider other)
	{
		PlayerInteractionHandler playerOther = other.GetComponent<PlayerInteractionHandler>();

		if (!loveTouching && !playerOther.loveTouching)
		{
			// this will always get the opposite player, as there are only two players
			GameObject otherPlayer = playerOther.player;
			
			Vector3 heartPosition = (playerChild.transform.position + otherPlayer.GetComponent<PlayerController>().PlayerChild.transform.position) / 2;
			GameObject hearts = Instantiate(loveTouchHearts, heartPosition, Quaternion.identity) as GameObject;
			if (GameObjectUtilities.NotNullAndActive(ship))
			{
				hearts.transform.parent = ship.transform;
			}

			player.GetComponent<PlayerAnimator>().playLoveTouchAnim();
			otherPlayer.GetComponent<PlayerAnimator>().playLoveTouchAnim();
			
			loveTouching = true;
			playerOther.loveTouching = true;
			
			EventManager.SharedInstance.Raise(new PlayersLoveTouchedEvent());
		}
	}

	private bool playerIsMoving(Collider other)
	{
		return other.GetComponent<PlayerInteractionHandler>().player.GetComponent<PlayerInputController>().isPlayerState(PlayerState.Move) && player.GetComponent<PlayerInputController>().isPlayerState(PlayerState.Move);
	}
}
