/*
 * Deactivates the listed bounding boxes while a collider tagged ShipHitSphere is inside this
 * trigger, and reactivates them when it leaves. Colliders with any other tag are ignored.
 */
using UnityEngine;

public class InteriorBoundingBoxController : MonoBehaviour 
{
    public GameObject[] boundingBoxes;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ShipHitSphere"))
        {
            foreach (GameObject boundingBox in boundingBoxes) boundingBox.SetActive(false);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("ShipHitSphere"))
        {
            foreach (GameObject boundingBox in boundingBoxes) boundingBox.SetActive(true);
        }
    }
}
