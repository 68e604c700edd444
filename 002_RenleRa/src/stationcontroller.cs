using UnityEngine;

public class StationController : MonoBehaviour {

    /// <summary>
    /// Set at runtime from input and not saved with the object.
    /// </summary>
    [System.NonSerialized]
    public bool inputFire; //The station and module controllers will both use this to share communication about what controls they are following
    [System.NonSerialized]
    public bool inputFireNewPress; //only for station controllers
}
