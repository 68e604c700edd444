using UnityEngine;

/// <summary>
/// Base for components that hide a map icon until its object is discovered; it fires
/// DiscoveredEvent once and then removes itself.
/// </summary>
public class MapDiscovery : MonoBehaviour {

    // Event keywords
    public delegate void DiscoveredEventHandler(GameObject discoveredObject);
    public event DiscoveredEventHandler DiscoveredEvent;

    protected virtual void Awake() {
        GameObject levelDetails = GameObject.FindWithTag("LevelDetails");
        if (levelDetails == null || levelDetails.GetComponent<PointsOfInterestController>() == null) {
            // Disable immediately if PoIController is not in scene
            Destroy(this);
        }
    }

    // Public methods
    public virtual void Setup() { }

    public virtual void Discover() {
        if (DiscoveredEvent != null) {
            DiscoveredEvent(gameObject);
        }

        // Done controlling icon, remove component
        Destroy(this);
    }

}
