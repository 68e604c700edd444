/*
 * Game event carrying an exit tile and a warp exit; WorldMapController uses only the tile's
 * ExitTile.warpExit.
 */
using UnityEngine;

public class WarpExitCreatedEvent : GameEvent {
    public GameObject exitTileObject;
    public GameObject warpExit;

    public WarpExitCreatedEvent(GameObject exitTileObject, GameObject warpExit) {
        this.exitTileObject = exitTileObject;
        this.warpExit = warpExit;
    }
}
