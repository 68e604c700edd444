/*
 * Describes one placed level tile and spawns enemy spawners and powerups at child spawn-point
 * transforms. The tile's grid position and size drive its world position and BoxCollider size, and
 * setting tilePosition or tileSize re-runs the setup that moves the tile and resizes its collider.
 * Powerups go into a lazily created "Powerups" child. GetPointsOfInterest reports those powerups,
 * plus the tile itself when it is a MacGuffin or health-planet tile. Tile attributes come from
 * which marker components sit on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelTileProperties : MonoBehaviour {
    /// <summary>
    /// World units per grid cell. Every position and size conversion here and in LevelTileMap
    /// scales by it.
    /// </summary>
    public static readonly float TileUnitSize = 130f;
    private static readonly string PowerupFolderName = "Powerups";

    [HideInInspector]
    [SerializeField]
    private Vector2 _tilePosition;
    [HideInInspector]
    [SerializeField]
    private Vector2 _tileSize;


    public Transform spawnPointsParent;
    public Transform powerupSpawnPointsParent;

    private List<Transform> _enemySpawnPoints;
    private List<Transform> _powerupSpawnPoints;

    /// <summary>
    /// This stays false until the first setupTile, which lets the first tilePosition assignment run
    /// setup even when the value matches the serialized one.
    /// </summary>
    private bool hasBeenSetup;
    private Transform powerupFolderTransform;


    #region Unity Callbacks

    void OnDrawGizmos() {
        BoxCollider collider = this.GetComponent<BoxCollider>();
        Gizmos.DrawWireCube(transform.position + collider.center, collider.size);
    }

    #endregion

    /// <summary>
    /// Places the tile at its default position and sets the collider's x/y to the tile size in
    /// world units, e.g. size (2,1) gives 260 by 130. The collider's z size is kept.
    /// </summary>
    private void setupTile() {
        this.transform.position = GetDefaultPosition();
        var collider = this.GetComponent<BoxCollider>();
        var colliderSize = collider.size;
        colliderSize.x = tileSize.x * TileUnitSize;
        colliderSize.y = tileSize.y * TileUnitSize;
        collider.size = colliderSize;
        hasBeenSetup = true;
    }

    public Vector2 RelativePositionToWorldSpace(Vector2 relativePosition) {
        var pos = transform.position;
        // Maps a tile-relative point to world x/y around the tile center, with x mirrored. For a
        // tile at (2,3) of size (2,1) centered at (-390, 455), relative (0,0) gives (-260, 390),
        // which is the corner at tilePosition.
        var warpCorner = new Vector2(pos.x - (relativePosition.x - 0.5f) * tileSize.x * TileUnitSize, pos.y + (relativePosition.y - 0.5f) * tileSize.y * TileUnitSize);
        return warpCorner;
    }

    #region Terrain Setup

    public Vector2 tilePosition {
        get { return _tilePosition; }
        set {
            // Setup runs on a change or, via hasBeenSetup, on the first assignment. The tileSize
            // setter only reacts to changes.
            if (_tilePosition != value || !hasBeenSetup) {
                _tilePosition = value;
                setupTile();
            }
        }
    }

    public Vector2 tileSize {
        get { return _tileSize; }
        set {
            if (_tileSize != value) {
                _tileSize = value;
                setupTile();
            }
        }
    }

    /// <summary>
    /// This must be assigned before GenerateRandomEnemySpawners or
    /// LevelTileMap.CalculateTotalGroupDangerFactor, which read its faunaGroup and dangerFactor.
    /// </summary>
    public LevelLayout.EnemySpawnProperties assignedEnemySpawnProperties { get; set; }


    #endregion

    #region Tile Controls

    /// <summary>
    /// Recomputed on each read from the presence of StartTile, ExitTile and MacGuffinTileController
    /// components, combined as flags.
    /// </summary>
    public LevelTileAttribute attributes {
        get {
            LevelTileAttribute attributes = LevelTileAttribute.None;

            if (GetComponent<StartTile>() != null) {
                attributes |= LevelTileAttribute.Start;
            }

            if (GetComponent<ExitTile>() != null) {
                attributes |= LevelTileAttribute.Exit;
            }

            if (GetComponent<MacGuffinTileController>() != null) {
                attributes |= LevelTileAttribute.MacGuffin;
            }

            return attributes;
        }
    }

    public void GenerateRandomEnemySpawners(float tileDangerPoints) {
        if (enemySpawnPoints == null) {
            return;
        }

        FaunaGroupController faunaGroupController = assignedEnemySpawnProperties.faunaGroup.GetComponent<FaunaGroupController>();
        // Spends the danger budget one spawner at a time, subtracting each chosen prefab's cost. A
        // null choice from ChooseSpawnerPrefab ends the loop. For example, budget 5 with costs 3
        // and then 2 places two spawners.
        while (tileDangerPoints > 0) {
            float spawnerCost;
            GameObject spawnerPrefab = faunaGroupController.ChooseSpawnerPrefab(FaunaGroupController.FaunaType.Layout, tileDangerPoints, out spawnerCost);
            if (spawnerPrefab == null) {
                tileDangerPoints = 0;
                break;
            }
            this.TryAddRandomEnemySpawner(spawnerPrefab);
            tileDangerPoints -= spawnerCost;
        }
    }

    public bool TryAddRandomEnemySpawner(GameObject spawnerPrefab) {
        if (enemySpawnPoints == null) {
            return false;
        }

        // The spawn point is picked at random, so several spawners can share one point. The
        // spawner is parented under that point.
        var spawnPoint = enemySpawnPoints.RandomValue();
        GameObject instance = Instantiate(spawnerPrefab, spawnPoint.position, Quaternion.identity) as GameObject;
        instance.transform.parent = spawnPoint;
        return true;
    }

    public bool TryAddPowerup(GameObject powerupPrefab) {
        // This only fails when the tile has neither spawn-point parent. Enemy spawn points are the
        // fallback when no powerup points exist.
        if (enemySpawnPoints == null && powerupSpawnPoints == null) {
            return false;
        }

        // The folder is created on first use and parented to the tile. GetPointsOfInterest lists
        // its children, so each powerup placed here becomes a point of interest.
        if (powerupFolderTransform == null) {
            GameObject powerupFolder = new GameObject(PowerupFolderName);
            powerupFolderTransform = powerupFolder.GetComponent<Transform>();
            powerupFolderTransform.parent = this.GetComponent<Transform>();
        }

        Transform spawnPoint = null;
        if (powerupSpawnPoints != null) {
            spawnPoint = powerupSpawnPoints.RandomValue();
        } else {
            spawnPoint = enemySpawnPoints.RandomValue();
        }
        GameObject instance = Instantiate(powerupPrefab, spawnPoint.position, Quaternion.identity) as GameObject;
        instance.GetComponent<Transform>().parent = powerupFolderTransform;
        return true;
    }

    public IList<PointOfInterest> GetPointsOfInterest() {
        List<PointOfInterest> pointsOfInterest = new List<PointOfInterest>();

        // A MacGuffin tile yields only the MacGuffin entry, so a health planet under it isn't also
        // reported.
        if ((this.attributes & LevelTileAttribute.MacGuffin) != LevelTileAttribute.None) {
            pointsOfInterest.Add(new PointOfInterest(PointOfInterest.Type.MacGuffins, this.gameObject, this.gameObject));
        } else if (this.GetComponentInChildren<HealthPlanetController>() != null) {
            pointsOfInterest.Add(new PointOfInterest(PointOfInterest.Type.HealthPlanet, this.gameObject, this.gameObject));
        }

        if (powerupFolderTransform != null) {
            foreach (Transform powerupInstance in powerupFolderTransform) {
                pointsOfInterest.Add(new PointOfInterest(PointOfInterest.Type.Powerup, powerupInstance.gameObject, this.gameObject));
            }
        }

        return pointsOfInterest;
    }

    #endregion

    public Vector3 GetDefaultPosition() {
        // Returns the tile center in world space with z 0: x = -(pos.x + size.x / 2) * 130 and y =
        // (pos.y + size.y / 2) * 130. For example, pos (2,3) with size (2,1) gives (-390, 455).
        return new Vector3(-tilePosition.x * TileUnitSize - (tileSize.x * TileUnitSize / 2), tilePosition.y * TileUnitSize + (tileSize.y * TileUnitSize / 2));
    }

    #region Internal Methods

    private IList<Transform> enemySpawnPoints {
        get {
            // The list is built once from spawnPointsParent's children at first access and cached,
            // so children added later aren't picked up. With no parent it returns null and retries
            // on the next access.
            if (_enemySpawnPoints == null) {
                if (spawnPointsParent == null) {
                    return null;
                }
                _enemySpawnPoints = new List<Transform>();
                foreach (Transform spawnPoint in spawnPointsParent) {
                    _enemySpawnPoints.Add(spawnPoint);
                }
            }

            return _enemySpawnPoints;
        }
    }

    private IList<Transform> powerupSpawnPoints {
        get {
            // This is the same lazy, cached snapshot as enemySpawnPoints, taken from
            // powerupSpawnPointsParent.
            if (_powerupSpawnPoints == null) {
                if (powerupSpawnPointsParent == null) {
                    return null;
                }
                _powerupSpawnPoints = new List<Transform>();
                foreach (Transform spawnPoint in powerupSpawnPointsParent) {
                    _powerupSpawnPoints.Add(spawnPoint);
                }
            }

            return _powerupSpawnPoints;
        }
    }

    #endregion
}
