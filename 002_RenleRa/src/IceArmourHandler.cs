/*
 * Makes the object invincible until it is thawed. Before thawing, bullets that are not of enemy
 * origin knock it with an impulse sized by their damage. Any trigger carrying ElementalFire thaws
 * it: this swaps the material, removes invincibility and reflection, spawns thaw particles and
 * ends all further handling.
 */
using UnityEngine;

public class IceArmourHandler : MonoBehaviour {
    public Material thawedMat;
    public GameObject thawParticlesPrefab;
    public GameObject iceSparkleParticles;

    private bool isThawed;

    private HealthAndDamageNew healthAndDamage;

    /// <summary>
    /// Impact force is the damage × 10, capped at 7. For example, damage 0.5 gives 5, and damage 2
    /// gives 7.
    /// </summary>
    private static readonly float IceImpactFromDamageFactor = 10f;
    private static readonly float MaxIceImpactForce = 7f;

	// Use this for initialization
	void Awake () {
        healthAndDamage = GetComponent<HealthAndDamageNew>();
        healthAndDamage.isInvincible = true;
	}

    void OnTriggerEnter(Collider other)
    {
        if (!isThawed)
        {
            BulletController bullet = other.GetComponent<BulletController>();
            if (bullet != null && (bullet.origin != BulletController.BulletOrigin.Enemy))
            {
				float impactForce = Mathf.Clamp(bullet.damage * IceImpactFromDamageFactor, 0f, MaxIceImpactForce);
				Vector3 direction;
				// A spikeball pushes directly away from its own position; other bullets push along
				// their velocity.
				if (other.GetComponent<SpikeballController>() != null)
                {
					direction = GetComponent<Transform>().position - other.GetComponent<Transform>().position;
				} else 
				{
					direction = bullet.GetComponent<Rigidbody>().velocity;
				}
				healthAndDamage.Impact(impactForce, direction, false, ForceMode.Impulse, null, null);
            }

            if (other.GetComponent<ElementalFire>() != null)
            {
                thaw();
                // A reflectable bullet that carries the fire is destroyed as it thaws the ice.
                if (bullet != null && bullet.reflectionProperties.reflectable)
                {
                    bullet.DestroyBullet();
                }
            }
        }
    }

    /// <summary>
    /// Setting isThawed makes OnTriggerEnter ignore every later contact.
    /// </summary>
    void thaw()
    {
        GetComponent<Renderer>().material = thawedMat;

        healthAndDamage.isInvincible = false;
        healthAndDamage.reflectionProperties.reflector = false;

        Instantiate(thawParticlesPrefab, GetComponent<Transform>().position, Quaternion.identity);
        Destroy(iceSparkleParticles);

        isThawed = true;
    }
}
