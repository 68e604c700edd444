/*
 * Swaps this placeholder for a boulder prefab in Awake, copying its x, y, rotation, parent and
 * scale but keeping the prefab's z, then destroys itself; nothing happens if cancelled is already
 * true.
 */
using UnityEngine;

public class BoulderChainPlaceholderController : MonoBehaviour, ICancellablePlaceholder
{
    public GameObject boulderPrefab;
    
    public bool cancelled { get; set; }

    private void Awake ()
    {
        if( cancelled )
        {
            return;
        }
        
        Transform selfTransform = GetComponent< Transform >();
        GameObject boulder = Instantiate( boulderPrefab, new Vector3( selfTransform.position.x, selfTransform.position.y, boulderPrefab.transform.position.z ), selfTransform.rotation ) as GameObject;
        Transform boulderTransform = boulder.GetComponent< Transform >();
        boulderTransform.parent = selfTransform.parent;
        boulderTransform.localScale = selfTransform.localScale;
        // Offsets the boulder 0.1 along its own negative z.
        boulderTransform.Translate( new Vector3( 0.0f, 0.0f, -0.1f ) );
        Destroy( gameObject );
    }
}
