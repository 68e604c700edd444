/*
 * Treats a group of objects' active state as one flag. It reads true only if all are active, and
 * also true for an empty array.
 */
using UnityEngine;

public class ToggleGameObjects : MonoBehaviour {

    public GameObject[] gameObjects;

    public bool gameObjectsEnabled {
        get {
            foreach(var gameObject in gameObjects)
                if (!gameObject.activeSelf) return false;
            return true;
        }

        set {
            foreach (var gameObject in gameObjects)
                gameObject.SetActive(value);
        }
    }
}
