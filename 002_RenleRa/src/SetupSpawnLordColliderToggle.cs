using UnityEngine;

// Set up a collider toggle script on a game object that disables the spawn lord when triggered.
public class SetupSpawnLordColliderToggle : MonoBehaviour {
    /// <summary>
    /// Copied onto the toggle script added to the spawn lord.
    /// </summary>
    public int priority = 0;

	// Use this for initialization
	void Start () {
        // An object tagged "SpawnLord" must exist at Start, or the component adds fail.
        var spawnLordObject = GameObject.FindWithTag("SpawnLord");
        var enablerScript = spawnLordObject.AddComponent<SpawnLordColliderToggle>();
        enablerScript.priority = priority;
        var collisionForwarder = gameObject.AddComponent<CollisionForwarder>();
        collisionForwarder.triggerHandler = enablerScript;

        var spawnLord = spawnLordObject.GetComponent<LevelSpawnLord>();
        // The spawn lord is told to refresh after the toggle script is added, so it includes the
        // new one.
        spawnLord.RefreshToggleScripts();

        // Only this setup component is removed; the added forwarder stays on the object.
        Destroy(this);
    }
}
