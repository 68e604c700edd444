/*
 * Spawns the minibosses the first time the ship's hit sphere leaves this trigger; later exits do
 * nothing.
 */
using UnityEngine;

public class SpawnMinibossesOnTriggerExit : MonoBehaviour {

    public MinibossTileController minibossTileController;

    private bool hasBeenTriggered = false;

    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("ShipHitSphere") && !hasBeenTriggered) {
            hasBeenTriggered = true;
            minibossTileController.SpawnMinibosses();
        }
    }

}
