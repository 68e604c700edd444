/*
 * Places the warp exit at a transform's position and can reparent the exit under that transform's
 * parent so it moves with it.
 */
using UnityEngine;

public class ObjectExitTile : ExitTile {

    public Transform exitPositionTransform;

    public bool parentExitToPositionTransformParent = false;

    public override void CreateWarpExit() {
        CreateWarpExit(exitPositionTransform.position);
        if (parentExitToPositionTransformParent) {
            warpExit.GetComponent<Transform>().parent = exitPositionTransform.parent;
        }
    }
}
