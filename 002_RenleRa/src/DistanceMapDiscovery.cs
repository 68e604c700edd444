using UnityEngine;

/// <summary>
/// Discovers its object once the ship is within discoveryRadius of it.
/// </summary>
public class DistanceMapDiscovery : MapDiscovery {

    // Setter properties
    public float discoveryRadius;

    // Private component references
    private Transform selfTransform;
    private GameObject ship;
    private Transform shipTransform;

    protected override void Awake() {
        // Call base
        base.Awake();

        // Grab component references
        selfTransform = GetComponent<Transform>();
    }

    private void Start() {
        // Grab component references
        ship = GameObject.FindWithTag("Ship");
        shipTransform = ship.GetComponent<Transform>();
    }

    protected virtual void Update() {
        // Check for ship within discovery radius
        if ((shipTransform.position - selfTransform.position).sqrMagnitude <= discoveryRadius * discoveryRadius) {
            Discover();
        }
    }

}
