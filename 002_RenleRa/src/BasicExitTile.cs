/*
 * Places the warp exit at a tile-relative offset, which the tile's LevelTileProperties converts to
 * world space.
 */
using UnityEngine;

public class BasicExitTile : ExitTile {

    public Vector2 relativeExitPosition;

    public override void CreateWarpExit() {        
        Vector3 exitPosition = (Vector3)GetComponent<LevelTileProperties>().RelativePositionToWorldSpace(relativeExitPosition); 
        CreateWarpExit(exitPosition);
    }

}
