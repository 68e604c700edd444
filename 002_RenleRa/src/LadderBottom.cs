/*
 * Forwards enter and exit events from the ladder-bottom trigger to the LadderClimb on the parent
 * of any collider tagged PlayerLadderAndThinPlatformChecker. Other colliders are ignored.
 */
using UnityEngine;

public class LadderBottom : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PlayerLadderAndThinPlatformChecker"))
        {
            other.GetComponent<Transform>().parent.GetComponent<LadderClimb>().EnterLadderBottom();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PlayerLadderAndThinPlatformChecker"))
        {
            other.GetComponent<Transform>().parent.GetComponent<LadderClimb>().ExitLadderBottom();
        }
    }
}
