/*
 * Uses the child of objectContainerTransform that lies farthest from the tile map's center as the
 * start position, finding it on the first read.
 */
using UnityEngine;

public class FarthestObjectFromCenterStartTile : StartTile {

    public Transform objectContainerTransform;

    private Transform farthestObjectTransform;

    private Transform findFurthestObject() {
        var campaignController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();

        Vector2 straightTiles = campaignController.tileMap.size;
        // Center in world units; for example, a 4 by 2 map with a TileUnitSize of 10 gives a
        // center of (20, 10, 0).
        Vector3 mapCenter = LevelTileProperties.TileUnitSize * straightTiles * 0.5f;

        float highestDistanceFromCenter = 0;
        Transform highestObjectTransform = null;

        foreach (Transform child in objectContainerTransform) {
            float distanceFromCenter = Vector3.Distance(child.position, mapCenter);
            // The strict comparison keeps the first child when distances tie; with no children, or
            // all children at the center, the result is null.
            if (distanceFromCenter > highestDistanceFromCenter) {
                highestDistanceFromCenter = distanceFromCenter;
                highestObjectTransform = child;
            }
        }
        return highestObjectTransform;
    }

    public override Vector3 startPosition {
        get { 
            // The found child is cached, so later reads skip the search unless the result was
            // null.
            if (farthestObjectTransform == null) {
                farthestObjectTransform = findFurthestObject();
            } 
            return farthestObjectTransform.position;
        }
    }
}
