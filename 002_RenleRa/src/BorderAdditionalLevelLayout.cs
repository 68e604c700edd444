/*
 * Surrounds the tile map with a ring of border tiles, thickness cells wide, by instantiating one
 * prefab copy per cell under the object tagged LevelTiles.
 */
using UnityEngine;

public class BorderAdditionalLevelLayout : MonoBehaviour, AdditionalLevelLayout {

    public GameObject borderTilePrefab;
    public int thickness = 1;
    public bool allowRotation;

    public void Layout(LevelTileMap tileMap) {
        Vector2 levelSize = tileMap.size;

        Transform tilesTransform = GameObject.FindWithTag("LevelTiles").transform;

        // The left and right strips span y from -thickness to height+thickness-1, so they own the
        // corners; the top and bottom strips cover only x 0 to width-1, so no cell is filled
        // twice. For example, a 3x2 map with thickness 1 gets 4+4+3+3 = 14 tiles, and thickness 0
        // adds none.
        for (int x = -thickness; x < 0; x++) {
            for (int y = -thickness; y < levelSize.y + thickness; y++) {
                addTile(new Vector2(x, y), tilesTransform);
            }
        }

        for (int x = (int)levelSize.x; x < (int)levelSize.x + thickness; x++) {
            for (int y = -thickness; y < levelSize.y + thickness; y++) {
                addTile(new Vector2(x, y), tilesTransform);
            }
        }

        for (int x = 0; x < (int)levelSize.x; x++) {
            for (int y = (int)levelSize.y; y < (int)levelSize.y + thickness; y++) {
                addTile(new Vector2(x, y), tilesTransform);
            }
        }

        for (int x = 0; x < (int)levelSize.x; x++) {
            for (int y = -thickness; y < 0; y++) {
                addTile(new Vector2(x, y), tilesTransform);
            }
        }
    }

    /// <summary>
    /// Each tile is instantiated at the origin, and its cell is recorded only in tilePosition on
    /// LevelTileProperties.
    /// </summary>
    void addTile(Vector2 position, Transform parent) {
        var borderTileObject = Instantiate(borderTilePrefab, Vector3.zero, Quaternion.identity) as GameObject;

        LevelTileProperties tileProperties = borderTileObject.GetComponent<LevelTileProperties>();
        tileProperties.tilePosition = position;

        if (allowRotation) {
            // Random quarter turns apply only to tiles whose integer width equals their height, so
            // non-square tiles are never rotated.
            if ((int)tileProperties.tileSize.x == (int)tileProperties.tileSize.y) {
                borderTileObject.transform.rotation = Quaternion.Euler(0f, 0f, new int[] { 0, 90, 180, 270 }.RandomValue());
            }
        }

        borderTileObject.transform.parent = parent;
    }
}
