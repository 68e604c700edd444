/*
 * On entering a teleporter trigger, moves the parent player to that teleporter's exit x and y,
 * keeps its z, and sets its motor velocity to zero.
 */
using UnityEngine;

public class TeleporterHandler : MonoBehaviour
{
    private GameObject player;
    private GameObject currentTeleporter;

    /// <summary>
    /// Blocks any further teleport until OnTriggerExit reports leaving a teleporter trigger.
    /// </summary>
    private bool justTeleported = false;

    void Start()
    {
        player = this.transform.parent.gameObject;
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(Tags.Teleporter) && !justTeleported)
        {
            TeleporterController tc = other.GetComponent<TeleporterController>();
            player.GetComponent<Transform>().position = new Vector3(tc.teleporterExit.GetComponent<Transform>().position.x,
                                                                    tc.teleporterExit.GetComponent<Transform>().position.y,
                                                                    player.GetComponent<Transform>().position.z);
            player.GetComponent<CharacterMotor>().SetVelocity(Vector3.zero);
            justTeleported = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(Tags.Teleporter))
        {
            justTeleported = false;
        }
    }
}
