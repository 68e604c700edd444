/*
 * Uses three flags to mark which animator shooting phases (PreShooting, Shooting, PostShooting)
 * count as explosive. While the animator is in a marked phase, Update loops a flash clip. If death
 * happens in a marked phase, every deathExplosions prefab is spawned at the object's position.
 */
using UnityEngine;

public class ShootStateDeathExplosionController : MonoBehaviour {
	public GameObject[] deathExplosions;
	public bool explosiveWhilePreShooting = false;
	public bool explosiveWhileShooting = false;
	public bool explosiveWhilePostShooting = false;
	
	private Animator animator;
	
	public AnimationClip explosiveFlash;
	
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		// Makes sure a legacy Animation component exists, and registers the clip under the
		// ExplosiveFlash name that Update plays.
		if (GetComponent<Animation>() == null) {
			gameObject.AddComponent<Animation>();	
		}
		if (explosiveFlash != null) {
			gameObject.GetComponent<Animation>().AddClip(explosiveFlash, "ExplosiveFlash");
		}
	}
	
	void OnEnable() {
		GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
	}
	
	void OnDisable() {
		GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
	}
	
	// Update is called once per frame
	void Update () {
		// && binds tighter than ||, so each phase pairs with its own flag. The flash only restarts
		// once it has stopped, so it repeats back to back.
		if (animator.GetBool("PreShooting") && explosiveWhilePreShooting
				|| animator.GetBool("Shooting") && explosiveWhileShooting
				|| animator.GetBool("PostShooting") && explosiveWhilePostShooting) {
			if (GetComponent<Animation>().isPlaying == false) {
				GetComponent<Animation>().Play("ExplosiveFlash");
			}
		}
	}
	
	void deathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
		if (animator.GetBool("PreShooting") && explosiveWhilePreShooting
				|| animator.GetBool("Shooting") && explosiveWhileShooting
				|| animator.GetBool("PostShooting") && explosiveWhilePostShooting) {
			// Each prefab in the array is spawned once, unrotated, at the position of death.
			foreach (GameObject deathExplosion in deathExplosions) {
				Instantiate(deathExplosion, gameObject.transform.position, Quaternion.identity);	
			}
		}
	}
}
