/*
 * Per-scene counters: level time adds the scaled Time.deltaTime each frame, and kills rise by one
 * per call.
 */
using UnityEngine;

public class LevelStatistics : SceneSingleton<LevelStatistics>
{
	public int enemiesDestroyed { get; private set; }
	public double elapsedLevelTime { get; private set; }
	
	void Update()
	{
		elapsedLevelTime += Time.deltaTime;
	}
	
	public void RegisterEnemyDestroyed()
	{
		++enemiesDestroyed;
	}
}
