/*
 * Spawns an effect that grows by the same amount on all three axes each second and spins around Z.
 * It destroys itself once its age passes lifespan.
 */
using UnityEngine;

public class RadialExplosion : MonoBehaviour {
    public float startSize = 5;
    public float growthRate = 5;
    public float lifespan = .5f;
    public float rotateSpeed;

    private float age;

    void Start() {
        age = 0;
        // With the defaults (start 5, growth 5 per second, life 0.5 s), the effect reaches about
        // 7.5 before it is destroyed.
        transform.localScale = new Vector3(startSize, startSize, startSize);
        // The object is moved into the Misc folder on start.
        FolderManager.SharedInstance.PutInFolder(gameObject, Folder.Misc);
    }

    void Update() {
        transform.Rotate(new Vector3(0, 0, rotateSpeed * Time.deltaTime));
        age += Time.deltaTime;
        transform.localScale = new Vector3(transform.localScale.x + (growthRate * Time.deltaTime),
            transform.localScale.y + (growthRate * Time.deltaTime),
            transform.localScale.z + (growthRate * Time.deltaTime));
        if (age > lifespan) {
            Destroy(gameObject);
        }
    }
}
