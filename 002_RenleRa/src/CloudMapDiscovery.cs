using UnityEngine;

/// <summary>
/// Discovers its object when the cloud spawned over it starts fading.
/// </summary>
public class CloudMapDiscovery : MapDiscovery {

    public GameObject cloudComponentPrefab;

    public override void Setup() {
        // Call base
        base.Setup();


        // The cloud is spawned at this object's position and parented to it, so it follows the
        // object.
        GameObject cloudRegionComponent = Instantiate(cloudComponentPrefab, GetComponent<Transform>().position, Quaternion.identity) as GameObject;

        // Register for events
        cloudRegionComponent.GetComponent<CloudRegionComponentController>().CloudWillFadeEvent += cloudWillFadeEventHandler;

        cloudRegionComponent.GetComponent<Transform>().parent = GetComponent<Transform>();

        // Activate cloud region
        cloudRegionComponent.GetComponent<SphereCollider>().enabled = true;
    }


    /// <summary>
    /// Unsubscribing first means a second fade of the same cloud cannot discover the object again.
    /// </summary>
    private void cloudWillFadeEventHandler(GameObject cloudRegionComponent) {
        // Deregister for event since we only want to handle it once
        cloudRegionComponent.GetComponent<CloudRegionComponentController>().CloudWillFadeEvent -= cloudWillFadeEventHandler;

        // Discover
        Discover();
    }

}
