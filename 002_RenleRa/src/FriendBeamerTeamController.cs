/*
 * Passes a target to every friend's FriendBeamerController and can switch off all their beams;
 * each friend object needs that component.
 */
using UnityEngine;

public class FriendBeamerTeamController : MonoBehaviour
{
    public GameObject[] friends;

    public void SetTarget(GameObject target)
    {
        foreach (GameObject friend in this.friends)
        {
            friend.GetComponent<FriendBeamerController>().target = target;
        }
    }

    public void HideBeams()
    {
        foreach (GameObject friend in this.friends)
        {
            friend.GetComponent<FriendBeamerController>().beam.SetActive(false);
        }
    }

}
