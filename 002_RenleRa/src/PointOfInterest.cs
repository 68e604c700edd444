/*
 * Records one point of interest: its kind, the object it marks and the tile it belongs to. The
 * transform is fetched once at construction, so position stays current as the object moves. A null
 * object throws at construction.
 */
using UnityEngine;

public class PointOfInterest
{
    #region Private Properties

    private Transform gameObjectTransform;

    #endregion
    
    public PointOfInterest(PointOfInterest.Type type, GameObject gameObject, GameObject tile)
    {
        this.type = type;
        this.gameObject = gameObject;
        this.gameObjectTransform = this.gameObject.GetComponent<Transform>();
        this.tile = tile;
    }

    public PointOfInterest.Type type { get; private set; }
    public GameObject gameObject { get; private set; }
    public Vector3 position { get { return this.gameObjectTransform.position; } }
    public GameObject tile { get; private set; }

    public enum Type
    {
        MacGuffins,
        HealthPlanet,
        Powerup,
    }
}
