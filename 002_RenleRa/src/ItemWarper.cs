/*
 * Animates groups of items into and out of view by scaling them, starting one item every 0.2
 * seconds. Each public call starts a batch coroutine that, in turn, starts one per-item scaling
 * coroutine on this component. Warp-in first moves each item near this object; warp-out reports
 * each finished item through a delegate. Both can destroy this object afterwards, and Unity then
 * stops any per-item coroutines still running on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemWarper : MonoBehaviour {

    public delegate void ItemWarpedOutDelegate( GameObject item, Vector3 initialScale );

    private static readonly float DelayBetweenItemsWarpingIn = 0.2f;
    private static readonly float SpawnPointRandomizationRadius = 8;

    private static readonly float WarpInTime = 0.7f;
    private static readonly Vector3 WarpInStartScale = Vector3.one * 0.01f;
    
    private static readonly float DelayBetweenItemsWarpingOut = 0.2f;
    private static readonly float WarpOutTime = 0.7f;
    private static readonly Vector3 WarpOutEndScale = Vector3.one * 0.01f;
    
    private static readonly float MinimumTimeBeforeDestruction = 3f;

    #region Warp In

    public void WarpInItems( IList<GameObject> items, bool destroyWhenComplete, Action completionHandler ) {
        StartCoroutine( this.warpInItemsCoroutine( items, destroyWhenComplete, completionHandler ) );
    }

    /// <summary>
    /// The z component is flattened to 0, so every item lands on the z = 0 plane whatever this
    /// object's depth.
    /// </summary>
    private IEnumerator warpInItemsCoroutine( IList<GameObject> items, bool destroyWhenComplete, Action completionHandler ) {
        Vector3 baseSpawnPosition = transform.position;
        baseSpawnPosition.z = 0;

        foreach( GameObject item in items ) {
            // A lone item goes exactly on the base point. With two or more items, each gets its
            // own random offset up to 8 units on a disc, which keeps them from stacking.
            Vector3 itemSpawnPosition =
                baseSpawnPosition +
                ( items.Count > 1 ? MathUtilities.RandomOnUnitDisc() * SpawnPointRandomizationRadius : Vector3.zero );
            
            item.transform.position = itemSpawnPosition;
                
            StartCoroutine( this.warpInItem( item ) );

            yield return new WaitForSeconds( DelayBetweenItemsWarpingIn );
        }

        // The handler runs once the last item has started and its 0.2 second gap has passed, not
        // when every scale-in has finished. For 3 items that is 0.6 seconds, while the last item
        // is still growing.
        if( completionHandler != null ) {
            completionHandler();
        }

        if( destroyWhenComplete ) {
            // The wait is 0.7 seconds per item, but never less than 3 seconds. For 2 items it is 3
            // seconds; for 6 items it is 4.2 seconds.
            yield return new WaitForSeconds( Mathf.Max( WarpInTime * items.Count, MinimumTimeBeforeDestruction ) );
            Destroy( gameObject );
        }
    }

    private IEnumerator warpInItem( GameObject item ) {
        Transform itemTransform = item.transform;
        // The item's current scale is read as the target before it is shrunk. So items should be
        // at their normal size when handed in.
        Vector3 targetScale = itemTransform.localScale;

        itemTransform.localScale = WarpInStartScale;

        float elapsedTime = 0;
        while( elapsedTime < WarpInTime ) {
            yield return null;
            
            // The item is checked only after the first frame has been yielded. If it is destroyed
            // or deactivated, scaling stops and leaves whatever scale it had reached.
            if( item == null || !item.activeSelf ) {
                break;
            }

            elapsedTime += Time.deltaTime;

            itemTransform.localScale = MathUtilities.Ease( WarpInStartScale, targetScale, elapsedTime, WarpInTime, true, MathUtilities.EaseInCubic );
        }
    }

    #endregion

    #region Warp Out

    public void WarpOutItems( IList<GameObject> items, bool destroyWhenComplete, ItemWarpedOutDelegate itemWarpedOutHandler, Action warpCompletionHandler ) {
        StartCoroutine( this.warpOutItemsCoroutine( items, destroyWhenComplete, itemWarpedOutHandler, warpCompletionHandler ) );
    }

    private IEnumerator warpOutItemsCoroutine( IList<GameObject> items, bool destroyWhenComplete, ItemWarpedOutDelegate itemWarpedOutHandler, Action warpCompletionHandler ) {
        foreach( GameObject item in items) {
            StartCoroutine( this.warpOutItem( item, itemWarpedOutHandler ) );

            yield return new WaitForSeconds( DelayBetweenItemsWarpingOut );
        }
        
        if( warpCompletionHandler != null ) {
            warpCompletionHandler();
        }

        if( destroyWhenComplete ) {
            yield return new WaitForSeconds( Mathf.Max( WarpOutTime * items.Count, MinimumTimeBeforeDestruction ) );
            Destroy( gameObject );
        }
    }

    private IEnumerator warpOutItem( GameObject item, ItemWarpedOutDelegate completionHandler ) {
        Transform itemTransform = item.transform;
        Vector3 startingScale = itemTransform.localScale;
        
        float elapsedTime = 0;
        while( elapsedTime < WarpOutTime ) {
            yield return null;

            if( item == null || !item.activeSelf ) {
                break;
            }

            elapsedTime += Time.deltaTime;

            itemTransform.localScale = MathUtilities.Ease( startingScale, WarpOutEndScale, elapsedTime, WarpOutTime, true, MathUtilities.EaseInCubic );
        }

        // This also runs after an early break, so the handler may get an item that is already
        // destroyed or inactive. It always receives the scale the item had before shrinking, which
        // can be used to restore it.
        if( completionHandler != null ) {
            completionHandler( item, startingScale );
        }
    }

    #endregion
}
