/*
 * Offers its own gameObject as the object to track.
 */
using UnityEngine;

public class SelfTrackingObjectProvider : MonoBehaviour, ITrackingObjectProvider {
    public GameObject trackingObject {
        get {
            return gameObject;
        }
    }
}
