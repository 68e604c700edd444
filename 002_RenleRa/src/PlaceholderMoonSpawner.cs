/*
 * Spawns moons around whatever object replaces a placeholder. In the editor, it draws cyan wire
 * spheres at each orbit radius around the debug placement object.
 */
using UnityEngine;

public class PlaceholderMoonSpawner : MoonSpawner, IPlaceholderReplacementNotificationHandler {

    public GameObject debugPlacementObject;
	
	public void PlaceholderReplaced(GameObject placeholder, GameObject replacement) {
        
        SpawnMoons(replacement);
    }
	
	void OnDrawGizmos() {
        if (debugPlacementObject != null) {
            Gizmos.color = Color.cyan;
            // Each radius becomes one sphere around the same centre, previewing where the moons
            // will orbit.
            foreach (float orbitRadius in orbitRadii) {
                Gizmos.DrawWireSphere(debugPlacementObject.transform.position, orbitRadius);
            }
        }
    }
}
