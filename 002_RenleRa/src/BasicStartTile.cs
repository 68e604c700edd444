/*
 * Gives the level start position as a tile-relative offset, which the tile's LevelTileProperties
 * converts to world space on each read.
 */
using UnityEngine;

public class BasicStartTile : StartTile {

	public Vector2 relativeStartPosition;

    public override Vector3 startPosition {
        get {
            return (Vector3)GetComponent<LevelTileProperties>().RelativePositionToWorldSpace(new Vector2(relativeStartPosition.x, relativeStartPosition.y));
        }
    }
}
