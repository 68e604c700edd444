/*
 * Reports entering and leaving this exit point, passing this GameObject, to the LadderClimb on the
 * parent of a collider tagged PlayerLadderAndThinPlatformChecker. The three flags are set in the
 * inspector and not read in this class.
 */
using UnityEngine;

public class LadderExitPoint : MonoBehaviour {

    public bool canExitLeft;
    public bool canExitRight;
    public bool isBottom;


    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("PlayerLadderAndThinPlatformChecker"))
        {
            other.GetComponent<Transform>().parent.GetComponent<LadderClimb>().EnterLadderExitPoint(this.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("PlayerLadderAndThinPlatformChecker"))
        {
            other.GetComponent<Transform>().parent.GetComponent<LadderClimb>().ExitLadderExitPoint(this.gameObject);
        }
    }
}
