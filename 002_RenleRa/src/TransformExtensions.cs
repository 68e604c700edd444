/*
 * Extension methods on Transform that find tagged children, look up components among children and
 * parents, list direct children, and set orientation. Methods without "Recursive" in their name
 * look only at direct children. The recursive ones use GetComponentsInChildren, which includes the
 * transform itself and skips inactive objects. EaseRotation returns an enumerator that the caller
 * must start as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
    public static Transform FindChildWithTag( this Transform transform, string tag ) {
        // Enumerating a Transform yields only its direct children, in sibling order, whether they
        // are active or not.
        foreach( Transform childTransform in transform ) {
            if (childTransform.CompareTag(tag)) {
                return childTransform;
            }
        }

        return null;
    }

    public static List<Transform> FindChildrenWithTag( this Transform transform, string tag ) {
        List<Transform> transforms = new List<Transform>();
        foreach( Transform childTransform in transform ) {
            if (childTransform.CompareTag(tag)) {
                transforms.Add( childTransform );
            }
        }

        return transforms;
    }

    public static Transform FindChildWithTagRecursive( this Transform transform, string tag ) {
        // The result includes this transform first, so it can be returned if it has the tag
        // itself. The search then goes depth-first through active descendants.
        Transform[] children = transform.GetComponentsInChildren<Transform>();
        foreach (Transform child in children ) {
            if (child.CompareTag( tag )) {
                return child;
            }
        }

        return null;
    }

    public static List<Transform> FindChildrenWithTagRecursive( this Transform transform, string tag ) {
        Transform[] children = transform.GetComponentsInChildren<Transform>();
        List<Transform> childrenWithTag = new List<Transform>();
        foreach (Transform child in children ) {
            if (child.CompareTag( tag )) {
                childrenWithTag.Add( child );
            }
        }

        return childrenWithTag;
    }

    /// <summary>
    /// Only direct children are checked, and this transform's own components are skipped. The first
    /// child in sibling order that has a T wins.
    /// </summary>
    public static T GetComponentInChildrenNonrecursive<T>( this Transform transform ) where T : Component {
        foreach( Transform childTransform in transform ) {
            T component = childTransform.GetComponent<T>();
            if (component != null ) {
                return component;
            }
        }

        return null;
    }

    public static T GetComponentInParents<T>( this Transform transform ) where T : Component {
        // The search starts at this transform itself and then climbs one parent at a time, until
        // it reaches past the root.
        for( Transform t = transform; t != null; t = t.parent ) {
            T component = t.GetComponent<T>();
            if (component != null) {
                return component;
            }
        }
    
        return null;
    }

    public static Transform[] GetChildren( this Transform transform ) {
        Transform[] children = new Transform[transform.childCount];
        int i = 0;
        foreach( Transform t in transform ) {
            children[i] = t;
            ++i;
        }

        return children;
    }

    public static void AlignUpAxisToVector( this Transform transform, Vector3 upVector ) {
        // Looking at a point one unit ahead keeps the current forward direction. Only the roll
        // changes, bringing the up axis as close to upVector as a perpendicular allows.
        transform.LookAt( transform.position + transform.forward, upVector );
    }

    public static IEnumerator EaseRotation( this Transform transform, Quaternion startRotation, Quaternion endRotation, float duration, MathUtilities.EaseFunction easeFunction ) {
        return CoroutineUtilities.UpdateBasedCoroutine( duration, delegate( float elapsedTime, float deltaTime ) {
            // Progress is elapsed time divided by duration, eased and then used for Slerp. For
            // example, at 1 second of 2 the ease function gets 0.5.
            Quaternion newRotation = Quaternion.Slerp( startRotation, endRotation, easeFunction( elapsedTime / duration, 0, 1, 1 ) );
            transform.rotation = newRotation;
        } );
    }
}
