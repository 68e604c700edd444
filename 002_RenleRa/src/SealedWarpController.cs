/*
 * Controls a sealed warp exit and can swap its exit object for a time-scale-independent copy.
 * Shatter plays a shudder animation on the crystal that ignores time scale. The callback given to
 * Play then hides the crystal and sparks and spawns a shatter prefab where this object stands.
 */
using UnityEngine;

public class SealedWarpController : MonoBehaviour {

    private static readonly string SealedWarpExitShudderAnimationName = "SealedWarpExitShudder";

    public GameObject crystalPlane;

    public GameObject sealedWarpExitShatterPrefab;

    public GameObject warpExit;
    public GameObject warpExitTimeIndependent;

    public GameObject beamerSparks;

    public void BecomeTimeIndependent() {
        warpExit.SetActive( false );
        warpExitTimeIndependent.SetActive( true );
    }

    public void Shatter() {
        crystalPlane.GetComponent<TimeScaleIndependentAnimation>().Play( SealedWarpExitShudderAnimationName, delegate {
            crystalPlane.SetActive( false );
            beamerSparks.SetActive( false );
            Instantiate( sealedWarpExitShatterPrefab, transform.position, Quaternion.identity );
        } );
    }
}
