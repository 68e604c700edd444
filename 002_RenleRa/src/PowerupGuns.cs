/*
 * Moves an object steadily away from the ship. Start points driftVector along the unit direction
 * from the ship to the object and files it under the Misc folder. Update then moves it driftSpeed
 * units per second.
 */
using UnityEngine;

/// <summary>
/// Drifts away from the ship
/// </summary>
public class PowerupGuns : MonoBehaviour {
	public GameObject poofParticles;
    public Vector3 driftVector = new Vector3(0, 0, 0);
    public float driftSpeed = 0.05f;

	void Start() {
        driftVector = (transform.position - GameObject.FindWithTag("Ship").transform.position).normalized;
        driftVector = new Vector3 (driftVector.x, driftVector.y, driftVector.z);
        FolderManager.SharedInstance.PutInFolder(this.gameObject, Folder.Misc);
    }

    void Update() {
        this.transform.position += driftVector * driftSpeed * Time.deltaTime;
    }

    void poof() {
		Instantiate(poofParticles, transform.position + new Vector3(0f, 0f, 5f), Quaternion.identity);
		Destroy(gameObject);
	}
}//end class
