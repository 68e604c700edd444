/*
 * On Awake, builds the ship's helper objects from three prefabs at its position and parents each
 * one to the ship. It then gives the audio object's ShipAudioController to WarpInOut and adds the
 * drag component. Awake runs before Start, so these children already exist when other components
 * start.
 */
using UnityEngine;

public class ShipStartup : MonoBehaviour 
{

    public GameObject splashCollidersPrefab;
    public GameObject mapIconPrefab;
    public GameObject shipAudioPrefab;

    void Awake()
    {
        var shipTransform = GetComponent<Transform>();

        //Instantiate Splash Colliders
        GameObject splashColliders = Instantiate(splashCollidersPrefab, shipTransform.position, Quaternion.identity) as GameObject;
        splashColliders.GetComponent<Transform>().parent = shipTransform;

        //Instantiate Map Icon
        GameObject mapIcon = Instantiate(mapIconPrefab, shipTransform.position, mapIconPrefab.GetComponent<Transform>().rotation) as GameObject;
        // The map icon keeps the prefab's own rotation, while the other two use identity.
        mapIcon.GetComponent<Transform>().parent = shipTransform;

        //Instantiate Ship Audio Object
        GameObject shipAudio = Instantiate(shipAudioPrefab, shipTransform.position, Quaternion.identity) as GameObject;
        shipAudio.GetComponent<Transform>().parent = shipTransform;

        GetComponent<WarpInOut>().shipAudioController = shipAudio.GetComponent<ShipAudioController>();

        //Add components
        gameObject.AddComponent<ReduceShipDragBasedOnVelocity>();
    }
}
