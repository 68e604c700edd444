/*
 * While overlapping a FragBombExplosion trigger, accelerates its own rigidbody away from the blast
 * centre. The frag bomb reads fragBombDamageFactor to scale the damage it deals to this object.
 */
using UnityEngine;

public class ResistantToFragBomb : MonoBehaviour
{
    private Rigidbody selfRigidbody;

    public float fragBombDamageFactor = 1f;
    public float fleeFragBombForce = 1f;

    void Awake()
    {
        selfRigidbody = GetComponent<Rigidbody>();
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("FragBombExplosion"))
        {
            Vector3 fleeDirection = (transform.position - other.transform.position).normalized * fleeFragBombForce;
            // Acceleration mode ignores mass, so every body flees at the same rate for the same
            // force value.
            selfRigidbody.AddForce(fleeDirection, ForceMode.Acceleration);
        }
    }
}
