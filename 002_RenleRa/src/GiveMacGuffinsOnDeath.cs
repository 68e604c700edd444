/*
 * Spawns a set number of prefabs scattered around this object when it dies. If the object also
 * implements IEnemySpawner, every enemy it spawns gets a copy of this component with the same
 * settings, so those deaths spawn prefabs too.
 */
using UnityEngine;

public class GiveMacGuffinsOnDeath: MonoBehaviour {
	public int numberOfMacGuffinsToSpawn;
	public float macGuffinRandomizationRadius;
	public GameObject macGuffinPrefab;
	
	void OnEnable() {
		IEnemySpawner enemySpawner = this.GetInterface<IEnemySpawner>();
		if(enemySpawner != null) {
			enemySpawner.EnemySpawnerTriggeredEvent += enemySpawnerTriggeredEventHandler;
		}

		HealthAndDamageNew healthAndDamage = GetComponent<HealthAndDamageNew>();
		if(healthAndDamage != null) {
			healthAndDamage.DeathEvent += deathEventHandler;
		}
	}

	void copyToGameObject(GameObject gameObject) {
		// AddComponent enables the copy at once on an active object, so it subscribes before its
		// fields are copied; the handlers read them only later.
		GiveMacGuffinsOnDeath giveMacGuffins = gameObject.AddComponent<GiveMacGuffinsOnDeath>();
		giveMacGuffins.numberOfMacGuffinsToSpawn = numberOfMacGuffinsToSpawn;
		giveMacGuffins.macGuffinRandomizationRadius = macGuffinRandomizationRadius;
		giveMacGuffins.macGuffinPrefab = macGuffinPrefab;
	}

	void enemySpawnerTriggeredEventHandler(GameObject[] spawnedEnemies) {
		foreach(GameObject enemy in spawnedEnemies) {
			copyToGameObject(enemy);
		}
	}

	void deathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
		Vector3 selfPosition = GetComponent<Transform>().position;
		for(int i=0;i<numberOfMacGuffinsToSpawn;i++) {
			// insideUnitCircle lies in the x/y plane, so offsets stay within the radius at
			// unchanged z.
			Instantiate(macGuffinPrefab, selfPosition + (Vector3)UnityEngine.Random.insideUnitCircle * macGuffinRandomizationRadius, Quaternion.identity);
		}
	}
}
