/*
 * Sizes and places a background plane to cover the level's tile map plus padding on every side.
 * The map size comes from the CampaignLevel-tagged controller, and the padding from
 * WorldMapController, rounded up to whole tiles. The texture repeats twice per tile, and the
 * plane's scale is in TileUnitSize units.
 */
using UnityEngine;

public class MapBackgroundGridController : MonoBehaviour
{
	public GameObject plane;

    private void Start()
    {
        float mapPadding = Mathf.Ceil(WorldMapController.SharedSceneInstance.mapPaddingInTileUnits);
        Vector2 tileMapDimensions = Vector2.zero;
        CampaignLevelController campaignLevelController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
        tileMapDimensions = new Vector2(campaignLevelController.tileMap.width, campaignLevelController.tileMap.height);
        
        // Example: a 10 × 6 map with padding 1.3 rounds up to 2, giving (14, 10) × 2 = (28, 20)
        // texture repeats.
        Vector2 planeScaleInUnitCounts = new Vector2(tileMapDimensions.x + mapPadding * 2, tileMapDimensions.y + mapPadding * 2) * 2;
        plane.GetComponent<Renderer>().material.mainTextureScale = planeScaleInUnitCounts;
        // Halving the repeat counts gives tiles, so x scale is 14 × TileUnitSize in the example.
        // The z scale reuses the y count.
        plane.GetComponent<Transform>().localScale = new Vector3(planeScaleInUnitCounts.x / 2 * LevelTileProperties.TileUnitSize, planeScaleInUnitCounts.y / 2 * LevelTileProperties.TileUnitSize, planeScaleInUnitCounts.y / 2 * LevelTileProperties.TileUnitSize);

        // Shifts the object left by half the map width and up by half its height in world units.
        GetComponent<Transform>().position = new Vector3(-tileMapDimensions.x * LevelTileProperties.TileUnitSize / 2, tileMapDimensions.y * LevelTileProperties.TileUnitSize / 2, GetComponent<Transform>().position.z);
    }
}
