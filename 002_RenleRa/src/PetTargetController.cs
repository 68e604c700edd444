/*
 * Target that can slide into place and, once destroyed, slides back out. Extend moves it up from
 * 30 units below its current position over 1.2 seconds and then plays the stop sound. Its death
 * event shows a checkmark, swaps the particles, plays a sound, shakes the camera, and tells
 * turrets to ignore it. Half a second later, Retract slides it down the same distance and destroys
 * it.
 */
using UnityEngine;
using System.Collections;

public class PetTargetController : MonoBehaviour
{
	public Material checkmarkMaterial;
	public Renderer signRenderer;
	public AudioSource audioEngaged;
	public AudioSource audioStop;
	public ParticleSystem flashParticles;
	public ParticleSystem sparkleParticles;

	static readonly float ExtendRetractDistance = 30f;
	static readonly float ExtendRetractDuration = 1.2f;
	static readonly float RetractDelay = 0.5f;

	void OnEnable()
	{
		GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
	}

	void OnDisable()
	{
		GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
	}
	
	void Start()
	{
		// Keeps the sign upright in world space, whatever the target's own rotation is.
		signRenderer.transform.rotation = Quaternion.identity;
	}

	public Coroutine Extend()
	{
		// The start point comes from the current position, so the target must already sit at its
		// final spot when Extend is called.
		Vector3 initialPosition = transform.position - transform.up * ExtendRetractDistance;
		Vector3 finalPosition = transform.position;

		return StartCoroutine(performMovement(initialPosition, finalPosition, false));
	}

	IEnumerator performMovement(Vector3 initialPosition, Vector3 finalPosition, bool destroyOnCompletion)
	{
		transform.position = initialPosition;
		
		yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(ExtendRetractDuration, (float elapsedTime, float deltaTime) => {
			// The Lerp fraction goes from 0 to 1 over the duration; after 0.6 seconds the target
			// is halfway.
			transform.position = Vector3.Lerp(initialPosition, finalPosition, elapsedTime / ExtendRetractDuration);
		}));
		
		// Snaps to the end point, since the last frame's fraction may fall just short of 1.
		transform.position = finalPosition;
		
		if (destroyOnCompletion)
		{
			Destroy(gameObject);
		}
		else
		{
			audioStop.Play();
		}
	}

	public void Retract()
	{
		StartCoroutine(performMovement(transform.position, transform.position - transform.up * ExtendRetractDistance, true));
	}

	void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
	{
		signRenderer.material = checkmarkMaterial;
		
		flashParticles.Stop();
		sparkleParticles.Play();
		
		audioEngaged.Play();
		
		GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Minor);
		
		// SecurityGunLaser skips objects with this flag unless they carry
		// SecurityGunOverrideAIIgnore, so a retracting target no longer draws fire.
		GetComponent<AIIgnore>().turretShouldIgnore = true;
		
		CoroutineTimer.RunTimer(RetractDelay, gameObject, Retract);
	}
}
