/*
 * Uses a transform's current world position as the level start position.
 */
using UnityEngine;

public class ObjectStartTile : StartTile {

    public Transform startPositionTransform;

    public override Vector3 startPosition
    {
        get
        {
            return startPositionTransform.position;
        }
    }
}
