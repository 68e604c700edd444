/*
 * A TileMap of tile GameObjects that also keeps three lists of position metadata (main tiles,
 * terrain groups and random tiles) and exposes them read-only. It also converts world positions to
 * tile coordinates. Tile coordinates run with x mirrored: world x is negated after dividing by the
 * 130-unit tile size. CalculateTotalGroupDangerFactor reads LevelTileProperties from the tile at
 * each of a group's positions, so those tiles must already be placed in the map.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelTileMap : TileMap<GameObject> {
    private List<LevelTileMetadata> _mainTiles;
    private List<LevelTileMetadata> _terrainTileGroups;
    private List<LevelTileMetadata> _randomTiles;

    public LevelTileMap(int width, int height) : base(width, height) {
        _mainTiles = new List<LevelTileMetadata>();
        _terrainTileGroups = new List<LevelTileMetadata>();
        _randomTiles = new List<LevelTileMetadata>();
    }

    public LevelTileMap(Vector2 tileMapSize) : this((int)tileMapSize.x, (int)tileMapSize.y) { }

    public void RegisterMainTile(Vector2 position) {
        if (_mainTiles == null) {
            _mainTiles = new List<LevelTileMetadata>();
        }

        _mainTiles.Add(new LevelTileMetadata(position));
    }

    public void RemoveMainTile(Vector2 position) {
        int indexToRemove = -1;
        // Only the first entry whose first position matches is removed. A miss is logged rather
        // than thrown.
        for (int intIndex = 0; intIndex < _mainTiles.Count; intIndex++) {
            LevelTileMetadata metadata = _mainTiles[intIndex];
            if (metadata.positions[0] == position) {
                indexToRemove = intIndex;
                break;
            }
        }
        if (indexToRemove != -1) {
            _mainTiles.RemoveAt(indexToRemove);
        } else {
            Debugger.LogError("Could not remove main tile at position " + position);
        }
    }

    public void RegisterTerrainTileGroup(List<Vector2> positions) {
        if (_terrainTileGroups == null) {
            _terrainTileGroups = new List<LevelTileMetadata>();
        }

        _terrainTileGroups.Add(new LevelTileMetadata(positions));
    }

    public void RegisterRandomTiles(List<Vector2> positions) {
        if (_randomTiles == null) {
            _randomTiles = new List<LevelTileMetadata>();
        }

        _randomTiles.Add(new LevelTileMetadata(positions));
    }

    public float CalculateTotalGroupDangerFactor(LevelTileMetadata metadata) {
        float dangerFactor = 0;

        var positions = metadata.positions;
        foreach (var position in positions) {
            var content = ContentAtTilePosition(position);
            var tileScript = content.GetComponent<LevelTileProperties>();
            var tileSize = tileScript.tileSize;
            // Each tile contributes its area times its spawn danger factor, e.g. a 2x1 tile with
            // factor 0.5 adds 1.
            dangerFactor += tileSize.x * tileSize.y * tileScript.assignedEnemySpawnProperties.dangerFactor;
        }

        return dangerFactor;
    }

    public static Vector2 WorldPositionToTilePosition(Vector3 worldPosition) {
        // Assigning the divided Vector3 to a Vector2 drops z. x is then negated, so world (-260,
        // 390) maps to tile (2, 3).
        Vector2 tilePosition = worldPosition / LevelTileProperties.TileUnitSize;
        tilePosition.x *= -1;

        return tilePosition;
    }

    public GameObject TileAtWorldPosition(Vector3 worldPosition) {
        Vector2 tilePosition = worldPosition / LevelTileProperties.TileUnitSize;
        tilePosition.x *= -1;

        // Positions below 0 or beyond width/height give null. The upper edges themselves are
        // passed on to ContentAtTilePosition.
        if (tilePosition.x < 0 || tilePosition.x > this.width) {
            return null;
        }

        if (tilePosition.y < 0 || tilePosition.y > this.height) {
            return null;
        }

        return ContentAtTilePosition(tilePosition);
    }

    /// <summary>
    /// These are read-only wrappers over the live lists, so callers see later registrations but
    /// can't modify the lists.
    /// </summary>
    public IList<LevelTileMetadata> mainTiles { get { return _mainTiles.AsReadOnly(); } }
    public IList<LevelTileMetadata> terrainTileGroups { get { return _terrainTileGroups.AsReadOnly(); } }
    public IList<LevelTileMetadata> randomTiles { get { return _randomTiles.AsReadOnly(); } }
}
