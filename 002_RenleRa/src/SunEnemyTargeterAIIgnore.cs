using UnityEngine;

/// @NOTE: This piggybacks off of the collider enabling that is combined with the sun targeter. When targets are suppose to be used, they are triggered here. When no targets exist to use, the settings are restored to what the user has as preferences (cached in awake).

public class SunEnemyTargeterAIIgnore : MonoBehaviour {
	private bool cachedTurretAIIgnore;
	private bool cachedYamatoAIIgnore;
	
	private AIIgnore aiIgnore;

	void OnEnable() {
		GetComponent<SunEnemyTargeter>().SunEnemyTargeterUpdatedEvent += sunEnemyTargeterUpdatedEventHandler;
    }

	void OnDisable() {
		GetComponent<SunEnemyTargeter>().SunEnemyTargeterUpdatedEvent -= sunEnemyTargeterUpdatedEventHandler;
    }

	/// <summary>
	/// Caches the preferences before any update changes them; if none exist, a default AIIgnore is
	/// added and its defaults are restored later.
	/// </summary>
	void Awake() {
		aiIgnore = GetComponent<AIIgnore>();

		if (aiIgnore != null) {
			cachedTurretAIIgnore = aiIgnore.turretShouldIgnore;
			cachedYamatoAIIgnore = aiIgnore.yamatoShouldIgnore;
		}
		else { // Fall back to the defaults if it isn't found
			aiIgnore = gameObject.AddComponent<AIIgnore>();
		}
	}

	void sunEnemyTargeterUpdatedEventHandler(int totalNumberOfTargets) {
		// While any sun target is active, turrets and the named AI ignore this enemy.
		if (totalNumberOfTargets > 0) {
			aiIgnore.turretShouldIgnore = true;
			aiIgnore.yamatoShouldIgnore = true;
		}
		else {
			aiIgnore.turretShouldIgnore = cachedTurretAIIgnore;
			aiIgnore.yamatoShouldIgnore = cachedYamatoAIIgnore;
		}
	}
}
