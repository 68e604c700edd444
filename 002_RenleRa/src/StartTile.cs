/*
 * Abstract base for components that supply the level start position; Awake rejects a type that is
 * exactly StartTile.
 */
using System;
using UnityEngine;

public abstract class StartTile : MonoBehaviour {

    public abstract Vector3 startPosition { get; }

    public virtual void Awake() {
        if (!GetType().IsSubclassOf(typeof(StartTile))) {
            throw new Exception("You cannot use StartTile, please use a subclass");
        }
    }
}
