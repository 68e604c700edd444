/*
 * Added to an asteroid that enters a warp exit. It disables every collider on the object and its
 * children. It then shrinks the object to 1% of its scale over 2 seconds and destroys it shortly
 * after.
 */
using UnityEngine;

public class WarpExitAsteroidGravity : MonoBehaviour {

    private static readonly float ShrinkDuration = 2f;
    private static readonly Vector3 FinalScale = Vector3.one * 0.01f;

    private Transform selfTransform;

    void Awake() {
        selfTransform = this.GetComponent<Transform>();
    }

    void Start() {
        // GetComponentsInChildren also returns this object's own collider, so the asteroid stops
        // colliding entirely while it shrinks.
        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach( Collider collider in colliders ) {
            collider.enabled = false;
        }

        Vector3 startScale = selfTransform.localScale;
        StartCoroutine( CoroutineUtilities.UpdateBasedCoroutine( ShrinkDuration, delegate( float elapsedTime, float deltaTime ) {
            selfTransform.localScale = MathUtilities.Ease( startScale, FinalScale, elapsedTime, ShrinkDuration, true, MathUtilities.EaseInCubic );
        } ) );

        // The extra 0.2 seconds lets the 2 second shrink finish before the object is removed.
        Destroy( this.gameObject, ShrinkDuration + 0.2f );
    }
}
