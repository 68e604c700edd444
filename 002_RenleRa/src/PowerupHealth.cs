/*
 * Moves a health powerup straight away from the object tagged Ship, at a fixed speed, and files it
 * in the Misc folder. poof spawns particles slightly along z and destroys the powerup.
 */
using UnityEngine;

public class PowerupHealth : MonoBehaviour
{
    public GameObject poofParticles;
	public Vector3 driftVector = new Vector3(0f, 0f, 0f);
	public float driftSpeed = 0.05f;

	public int healthRecharge = 20;

	private void Start()
	{
        GameObject shipObject = GameObject.FindWithTag("Ship");
        // drift away from the player ship
        driftVector = (gameObject.transform.position - shipObject.transform.position).normalized;
        driftVector = new Vector3(driftVector.x, driftVector.y, driftVector.z);

        FolderManager.SharedInstance.PutInFolder(gameObject, Folder.Misc);
	}

	private void Update()
	{
        // driftVector has unit length from Start, so the speed is driftSpeed units per second,
        // e.g. 0.05.
        gameObject.transform.position += driftVector * driftSpeed * Time.deltaTime;
	}

    private void poof()
    {
        Instantiate(poofParticles, gameObject.transform.position + new Vector3(0f, 0f, 5f), Quaternion.identity);
        Destroy(gameObject);
    }
}
