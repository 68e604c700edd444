/*
 * Distance-triggered discovery that also spawns a cloud prefab as a child of this object during
 * Setup, then fades that cloud out once the base has raised the discovered event.
 */
using UnityEngine;

public class DistanceCloudMapDiscovery : DistanceMapDiscovery {

    // References
    public GameObject cloudComponentPrefab;

    // Private properties
    private GameObject cloud;

    public override void Setup() {
        // Call base
        base.Setup();

        // Create cloud object
        cloud = Instantiate(cloudComponentPrefab, GetComponent<Transform>().position, Quaternion.identity) as GameObject;
        cloud.GetComponent<Transform>().parent = GetComponent<Transform>();
        // The cloud's sphere collider stays off; discovery comes from the inherited radius check
        // instead.
        cloud.GetComponent<SphereCollider>().enabled = false;
    }

    public override void Discover() {
        // Call base
        base.Discover();

        // Fade cloud out
        if (cloud != null) {
            cloud.GetComponent<CloudRegionComponentController>().FadeOut();   
        }
    }

}
