using UnityEngine;
using System;

public class AsteroidFieldController : MonoBehaviour
{
    public AsteroidFieldProperties asteroidFieldProperties;

    /// <summary>
    /// Squared outer ring radius plus the squared minimap radius; Update compares it with the
    /// squared ship distance, so no square root is needed.
    /// </summary>
    private float maxSquaredDistance;

    private GameObject ship;
    private Transform shipTransform;

    private Transform selfTransform;

    private static readonly float MinimapSqrRadius = 1.6f * LevelTileProperties.TileUnitSize * 1.6f * LevelTileProperties.TileUnitSize;

    /// <summary>
    /// Only rewritten while the ship exists and is active; otherwise it keeps its last value, so
    /// rotation continues or stays stopped.
    /// </summary>
    public bool updating { get; private set; }


    void Awake()
    {
        selfTransform = GetComponent<Transform>();
    }

    void Start()
    {
        // Both radii are fractions of half the x scale: a scale of 100 gives inner 25.5 and outer
        // 43.
        float innerRadius = 0.51f * transform.localScale.x * 0.5f;
        float outerRadius = 0.86f * transform.localScale.x * 0.5f;
        maxSquaredDistance = (outerRadius * outerRadius) + AsteroidFieldController.MinimapSqrRadius;

        for (int i = 0; i < asteroidFieldProperties.numberOfAsteroids; i++)
        {
            float rad = UnityEngine.Random.Range(innerRadius, outerRadius); 
            // Angles are evenly spaced by index, so 4 asteroids sit at 0, π/2, π and 3π/2, each at
            // its own random radius.
            float ang = ((float)i / (float)asteroidFieldProperties.numberOfAsteroids) * 2 * Mathf.PI;

            // The ring is centred on the field's world position.
            Vector3 position = transform.position + new Vector3(Mathf.Cos(ang), Mathf.Sin(ang), 0) * rad;
            GameObject asteroid = Instantiate(asteroidFieldProperties.asteroidPrefab, position, Quaternion.identity) as GameObject;

            // setting properties
            asteroid.GetComponent<AsteroidController>().asteroidField = gameObject;
            asteroid.GetComponent<AsteroidController>().SetAsteroidType(AsteroidType.AsteroidField);
        }
    }

    void OnEnable()
    {
        // Subscribes on enable and unsubscribes on disable, so a disabled field receives no warp
        // events.
        EventManager.SharedInstance.AddListener<WarpEvent>(warpEventHandler);
    }

    void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<WarpEvent>(warpEventHandler);
    }


    void Update()
    {
        if (GameObjectUtilities.NotNullAndActive(ship))
        {
            // shipTransform stays null until a warp-in by the tagged ship.
            if (shipTransform != null && Vector3.SqrMagnitude(shipTransform.position - selfTransform.position) < maxSquaredDistance)
            {
                updating = true;
            }
            else
            {
                updating = false;
            }
        }

        if (updating)
        {
            // orbitSpeed is degrees per second about the Z axis.
            selfTransform.Rotate(new Vector3(0, 0, asteroidFieldProperties.orbitSpeed * Time.deltaTime));
        }
    }

    void warpEventHandler(WarpEvent e)
    {
        if (e.type == WarpEvent.Type.DidWarpIn)
        {
            ship = GameObject.FindGameObjectWithTag("Ship");
            // The ship is found by tag on every warp-in, but its transform is cached only when the
            // warping object is that ship.
            if (e.warpObject == ship)
            {
                shipTransform = ship.GetComponent<Transform>();
            }
        }
    }
}
