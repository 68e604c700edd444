/*
 * Moves a heart toward the Ship-tagged object, speeding up by 5 units per second for each second
 * alive, and can replace itself with poof particles 5 units further along z.
 */
using UnityEngine;

public class HeartController : MonoBehaviour
{

    public GameObject		poofParticles;
    public float			speed;
    public float			healthRecharge			= 20f;

    private GameObject		ship;
    private float			timer				= 0;

    void Start()
    {
        FolderManager.SharedInstance.PutInFolder(this.gameObject, Folder.Misc);
        this.ship = GameObject.FindWithTag("Ship");
    }

    void Update()
    {
        Vector3 diff = (this.ship.transform.position - this.transform.position).normalized;
        // After 2 seconds the heart moves at speed plus 10 units per second.
        this.transform.position += diff * (this.speed + timer * 5) * Time.deltaTime;
        this.timer += Time.deltaTime;
    }

    void poof()
    {
        Instantiate(this.poofParticles, this.transform.position + new Vector3(0, 0, 5), Quaternion.identity);
        Destroy(this.gameObject);
    }
}
