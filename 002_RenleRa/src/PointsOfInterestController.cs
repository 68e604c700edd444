/*
 * Gathers every tile's points of interest, groups them by type and shuffles each group, then
 * clusters them into regions and spawns one cloud region per cluster. Each cluster starts from a
 * base point chosen by type priority (MacGuffins, then health planets, then powerups). It then
 * absorbs every remaining point of any type within the maximum radius. Clustering removes points
 * from the shared dictionary until it is empty, so each point lands in exactly one region. Each
 * cloud region is centered on its base point, with a radius of the farthest member's distance but
 * never less than the range minimum, and is parented to the base point's tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class PointsOfInterestController : MonoBehaviour {
    public Rangef areaOfInterestRadiusRange;

    public GameObject cloudRegionPrefab;

    private static readonly PointOfInterest.Type[] PointOfInterestSearchOrder = new PointOfInterest.Type[] { PointOfInterest.Type.MacGuffins, PointOfInterest.Type.HealthPlanet, PointOfInterest.Type.Powerup };

    #region External Methods

    public void Setup(LevelTileMap levelTileMap) {
        var pointOfInterestDictionary = new Dictionary<PointOfInterest.Type, List<PointOfInterest>>(new AOTUtilities.EnumComparer<PointOfInterest.Type>());
        foreach (TileMapItem<GameObject> tile in levelTileMap) {
            GameObject levelTileGameObject = tile.content;
            IList<PointOfInterest> pointsOfInterest = levelTileGameObject.GetComponent<LevelTileProperties>().GetPointsOfInterest();
            foreach (var pointOfInterest in pointsOfInterest) {
                List<PointOfInterest> listOfPointsOfInterestForType;
                if (!pointOfInterestDictionary.TryGetValue(pointOfInterest.type, out listOfPointsOfInterestForType)) {
                    listOfPointsOfInterestForType = new List<PointOfInterest>();
                    pointOfInterestDictionary.Add(pointOfInterest.type, listOfPointsOfInterestForType);
                }
                listOfPointsOfInterestForType.Add(pointOfInterest);
            }
        }

        // randomize
        foreach (var pointOfInteresstForType in pointOfInterestDictionary.Values) {
            // Base points are taken from the end of each list, so shuffling makes the choice among
            // same-type points random.
            pointOfInteresstForType.Shuffle();
        }

        // Generate distribution one region at a time
        List<PointsOfInterestRegion> pointsOfInterestRegion = new List<PointsOfInterestRegion>();
        // Each call removes at least its base point, and empty lists lose their key, so the loop
        // ends once every point is assigned.
        while (pointOfInterestDictionary.Count > 0) {
            pointsOfInterestRegion.Add(generatePointsOfInterestRegion(pointOfInterestDictionary, areaOfInterestRadiusRange.Maximum));
        }

        // Create cloud regions
        foreach (var region in pointsOfInterestRegion) {
            Vector3 centerPoint = region.basePointOfInterest.position;
            var levelRegionGameObject = Instantiate(cloudRegionPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // A lone base point has display radius 0, so the minimum of the radius range is used
            // instead.
            levelRegionGameObject.GetComponent<CloudRegionController>().Setup(centerPoint, Mathf.Max(region.DisplayRadius(), areaOfInterestRadiusRange.Minimum), region.basePointOfInterest.tile);
        }
    }

    #endregion

    #region Internal Generation Methods

    private static PointsOfInterestRegion generatePointsOfInterestRegion(Dictionary<PointOfInterest.Type, List<PointOfInterest>> pointsDictionary, float maximumDistance) {
        PointOfInterest basePointOfInterest = null;

        // Every type that can appear in the dictionary is in the search order, so a base is always
        // found while the dictionary is non-empty.
        foreach (var pointOfInterestType in PointOfInterestSearchOrder) {
            List<PointOfInterest> pointOfInterestArray;
            if (pointsDictionary.TryGetValue(pointOfInterestType, out pointOfInterestArray)) {
                basePointOfInterest = pointOfInterestArray.Last();
                pointOfInterestArray.RemoveLast();
                if (pointOfInterestArray.Count == 0) {
                    pointsDictionary.Remove(basePointOfInterest.type);
                }
                break;
            }
        }

        PointsOfInterestRegion pointsOfInterestRegion = new PointsOfInterestRegion(basePointOfInterest);

        // Keys are removed from pointsDictionary inside the loop, which would break enumeration of
        // its Values. The copy shares the same lists, so removals from those lists still reach the
        // original.
        Dictionary<PointOfInterest.Type, List<PointOfInterest>> copyOfDictionary = new Dictionary<PointOfInterest.Type, List<PointOfInterest>>(pointsDictionary);

        foreach (var pointOfInterestArray in copyOfDictionary.Values) {
            // This iterates a copy because matching points are removed from the list being
            // scanned.
            List<PointOfInterest> poiCopy = new List<PointOfInterest>(pointOfInterestArray);
            foreach (var pointOfInterest in poiCopy) {
                // Squared distances avoid a square root. The test is strict, so with maximum 100,
                // a point 60 by 80 away (squared 10000) is left out.
                if ((pointOfInterest.gameObject.GetComponent<Transform>().position - basePointOfInterest.gameObject.GetComponent<Transform>().position).sqrMagnitude < maximumDistance * maximumDistance) {
                    pointsOfInterestRegion.Add(pointOfInterest);
                    pointOfInterestArray.Remove(pointOfInterest);
                    if (pointOfInterestArray.Count == 0) {
                        pointsDictionary.Remove(pointOfInterest.type);
                    }
                }
            }
        }

        return pointsOfInterestRegion;
    }

    #endregion

    /// <summary>
    /// One cluster: its base point plus every absorbed point, tracking the largest distance from
    /// the base.
    /// </summary>
    private class PointsOfInterestRegion {
        private List<PointOfInterest> _pointsOfInterest;

        public PointsOfInterestRegion(PointOfInterest basePointOfInterest) {
            this.basePointOfInterest = basePointOfInterest;
            _pointsOfInterest = new List<PointOfInterest>();
            _pointsOfInterest.Add(basePointOfInterest);
        }

        public void Add(PointOfInterest pointOfInterest) {
            _pointsOfInterest.Add(pointOfInterest);
            float distance = (pointOfInterest.gameObject.GetComponent<Transform>().position - this.basePointOfInterest.gameObject.GetComponent<Transform>().position).magnitude;
            // Keeps the largest distance seen. The zero check only matters on the first add, where
            // any distance replaces it.
            if (maximumRegionDistance == 0 || distance > maximumRegionDistance) {
                maximumRegionDistance = distance;
            }
        }

        public float DisplayRadius() {
            return maximumRegionDistance;
        }

        public PointOfInterest basePointOfInterest { get; private set; }
        public List<PointOfInterest> pointsOfInterest { get { return _pointsOfInterest; } }
        public float maximumRegionDistance { get; private set; }
    }
}
