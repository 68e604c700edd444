/*
 * In Awake, spawns a random number of child prefabs at this position, links each back to this
 * parent, flings it outward and keeps it in a list. Each child's death removes it from the list.
 * When the last child dies, the parent clears its invincibility and damages itself by its full
 * health.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class SwarmParentController : MonoBehaviour {
	public Rangei numberOfChildrenToSpawn;
	
	public GameObject childPrefab;
	
	public float initialForceFactor = 15.0f; // How quickly the children explode out when spawned
	
	public BehaviourPattern movementPattern;

	List<GameObject> children;
	
	public IList<GameObject> swarmChildren { get { return children.AsReadOnly(); } }

	void Awake() {
		// The range is inclusive, so 3 to 5 yields 3, 4 or 5. A result of 0 leaves the list empty,
		// and no death can then trigger the parent's death.
		int numberOfChildren = numberOfChildrenToSpawn.RandomValueInclusive();
		
		children = new List<GameObject>(numberOfChildren);

		for (int i = 0; i < numberOfChildren; i++) {
			GameObject newChild = Instantiate(childPrefab, transform.position, transform.rotation) as GameObject;

			newChild.GetComponent<SwarmChildMotionCommand>().swarmParent = gameObject;
			newChild.GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;

			if (newChild.GetComponent<Rigidbody>() != null) {
				// The random impulse acts in X and Y only, with each component within plus or
				// minus initialForceFactor.
				newChild.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-initialForceFactor, initialForceFactor), Random.Range(-initialForceFactor, initialForceFactor), 0), ForceMode.Impulse);
			}
			
			children.Add(newChild);
		}
	}

	void Start() {
		FolderManager.SharedInstance.PutInFolder(gameObject, Folder.Enemies);
		
		movementPattern.target = GameObject.FindWithTag("Ship");
	}

	void OnDestroy() {
		foreach (GameObject each in children) {
			if (each != null) {
				each.GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
			}
		}
	}

	public void SetChildScreenVisibilityLifetime(float lifetime) {
		foreach (GameObject each in children) {
			// A child destroyed without a death event stays in the list and compares equal to
			// null, so it is skipped here and in OnDestroy.
			if (each != null) {
				ScreenVisibility eachScreenVisibility = each.GetComponent<ScreenVisibility>();

				if (eachScreenVisibility != null) {
					eachScreenVisibility.offscreenLifetime = lifetime;
				}
			}
		}
	}

	void deathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
		// Unsubscribing before removal keeps a dead child from calling this handler again.
		sender.GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
		
		children.Remove(sender);

		if (children.Count == 0) {
			HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();
			healthAndDamage.invincible = false;
			healthAndDamage.Damage(healthAndDamage.health, gameObject);
		}
	}
}
