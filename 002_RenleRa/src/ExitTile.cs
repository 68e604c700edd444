/*
 * Base for tiles that spawn the level's warp exit. Subclasses override CreateWarpExit to choose a
 * position and then call the protected overload, which instantiates warpExitPrefab at most once.
 */
using System;
using UnityEngine;

public class ExitTile : MonoBehaviour {

    public GameObject warpExitPrefab;

    protected virtual void Awake() {
        // Only subclass instances pass; a component whose type is exactly ExitTile throws in
        // Awake.
        if (!GetType().IsSubclassOf(typeof(ExitTile))) {
            throw new Exception("You cannot use ExitTile, please use a subclass");
        }
    }

    public virtual void CreateWarpExit() {
         throw new Exception("You cannot use ExitTile, please use a subclass");
    }

    protected void CreateWarpExit(Vector2 position) {
        if (warpExit != null) {
            // If it already contains a warp exit, don't do this
            return;
        }
        warpExit = Instantiate(warpExitPrefab, position, Quaternion.identity) as GameObject;
    }

    public GameObject warpExit { get; private set; }

}
