/*
 * Forwards enter and exit events from the ladder-top trigger to the LadderClimb on the parent of
 * any collider tagged PlayerLadderAndThinPlatformChecker.
 */
using UnityEngine;

public class LadderTop : MonoBehaviour 
{
    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("PlayerLadderAndThinPlatformChecker"))
        {
            other.GetComponent<Transform>().parent.GetComponent<LadderClimb>().EnterLadderTop();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("PlayerLadderAndThinPlatformChecker"))
        {
            other.GetComponent<Transform>().parent.GetComponent<LadderClimb>().ExitLadderTop();
        }
    }
}
