/*
 * Keeps a random number of the listed objects, drawn from numberToKeepRange, and destroys the rest
 * during Awake. Before destroying an object, it marks any ICancellablePlaceholder on it as
 * cancelled. Afterwards it removes this component. EDITOR_Simulate runs the same pass on demand.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Used to randomize a set of gameObjects in the Unity editor.
/// </summary>
public class DestroySomeKeepSome : MonoBehaviour
{
    public Rangei numberToKeepRange;
    public GameObject[] objects;

    void Awake()
    {
        // The check uses the range maximum, so every count that can be drawn fits. For example, 3
        // objects with a maximum of 4 throws here even if the draw would have been 2.
        if (objects.Length < numberToKeepRange.Maximum) throw new System.Exception("You cannot keep more objects than are available");

        int numberToKeep = numberToKeepRange.RandomValueInclusive();

        List<GameObject> objectsToDestroy = new List<GameObject>(objects);

        // Strike the ones we want to keep from the list.
        for (int i = 0; i < numberToKeep; i++)
        {
            // Removing numberToKeep random entries leaves exactly the objects to destroy. With 5
            // objects and 2 kept, 3 remain in the list.
            objectsToDestroy.RemoveAt(Random.Range(0, objectsToDestroy.Count));
        }

        for (int i = objectsToDestroy.Count - 1; i >= 0; i--)
        {
            GameObject go = objectsToDestroy[i];

            ICancellablePlaceholder cancellablePlaceholder = go.GetInterface<ICancellablePlaceholder>();
            if (cancellablePlaceholder != null) cancellablePlaceholder.cancelled = true;

            Destroy(go);
            objectsToDestroy.RemoveAt(i);
        }

        // Removing the component means the selection runs only once.
        Destroy(this);
    }

    public void EDITOR_Simulate()
    {
        Awake();
    }
}
