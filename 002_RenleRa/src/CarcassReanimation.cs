/*
 * Runs two timers on a carcass. The effect timer ends 0.5 seconds before the death timer, so the
 * reanimation effect appears just ahead of the respawn. When the death timer ends, an enemy is
 * spawned in the carcass's place, flagged as reanimated, and the carcass is removed.
 */
using UnityEngine;

public class CarcassReanimation : MonoBehaviour
{
	public GameObject enemyPrefab, reanimationFX;
	public CoroutineTimer deathTimer;

	Transform selfTransform;
	CoroutineTimer FXTimer = new CoroutineTimer(0f);

	static readonly float RegenFXLeadTime = 0.5f;

	void Awake()
	{
		selfTransform = GetComponent<Transform>();
		// Awake derives this before Start starts the timers; for example, a 3-second death timer
		// gives an effect at 2.5 seconds.
		FXTimer.TimerDuration = deathTimer.TimerDuration - RegenFXLeadTime;
	}

	void Start()
	{
		FXTimer.Start(gameObject, beginFX);
		deathTimer.Start(gameObject, reanimate);
	}

	void beginFX()
	{
		Instantiate(reanimationFX, selfTransform.position, Quaternion.identity);
	}

	void reanimate()
	{
		GameObject zod = Instantiate(enemyPrefab, selfTransform.position, selfTransform.rotation) as GameObject;

		// Marks the new enemy's Animator as reanimated so its animation can differ from a normal
		// spawn.
		if (!zod.GetComponent<Animator>().GetBool("Reanimated"))
		{
			zod.GetComponent<Animator>().SetBool("Reanimated", true);
		}

		Destroy(gameObject);
	}
}
