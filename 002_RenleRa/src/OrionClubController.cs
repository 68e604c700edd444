/*
 * Spins a club through four states, None, Starting, Rotating and Stopping, with looping audio
 * whose volume and pitch follow the spin. StartRotation and StopRotation each replace the running
 * coroutine and return how long the caller should wait. The start and stop coroutines ease a
 * per-frame rotation amount, and LateUpdate applies it each frame. In Rotating, LateUpdate instead
 * advances a stored angle at a fixed speed. CancelRotation drops straight back to None.
 */
using UnityEngine;
using System.Collections;

public class OrionClubController : MonoBehaviour 
{
	public AudioSource rotationAudio;
	
	private State currentState;
	
	private float cachedRotationAudioVolume;

	private float currentRotationAmount;
	
	private Vector3 previousEulerAngles;
	
	private CoroutineWrapper rotationCoroutine;
	
	private Transform selfTransform;

	private enum State { None, Starting, Rotating, Stopping }
	
	/// <summary>
	/// Spin-up lasts a random time between 1.82 and 3.38 seconds.
	/// </summary>
	private static readonly Rangef StartDurationRange							= new Rangef(1.82f, 3.38f);
	private static readonly Rangef AudioPitchRange								= new Rangef(0.3f, 1.2f);
	
	/// <summary>
	/// The per-frame rotation amounts are in degrees per frame, not per second.
	/// </summary>
	private static readonly float StartRotationAmount							= 1500f;
	/// <summary>
	/// Degrees per second during steady rotation.
	/// </summary>
	private static readonly float RotationSpeed									= 720f;
	private static readonly float StopRotationAmount							= -1000f;
	private static readonly float StopDuration									= 1.5f;

	// Use this for initialization
	void Awake () 
	{
		selfTransform					= GetComponent<Transform>();
		
		cachedRotationAudioVolume		= rotationAudio.volume;
	}
	
	void LateUpdate () 
	{
		// No rotation is applied while TimeManager reports time scaling as inactive.
		if (TimeManager.timeScaleActive)
		{
			if (currentState == State.Starting || currentState == State.Stopping)
			{
				// Rotate adds currentRotationAmount degrees every frame, so the spin speed here
				// depends on the frame rate.
				selfTransform.Rotate(0f, 0f, currentRotationAmount);
			}
			else if (currentState == State.Rotating)
			{
				// Continues from the angle captured at the end of the spin-up, so the club does
				// not jump.
				previousEulerAngles.z		+= RotationSpeed * Time.deltaTime;
				selfTransform.rotation		= Quaternion.Euler(previousEulerAngles);
			}
		}	
	}
	
	public float StartRotation()
	{
		if (currentState == State.Starting || currentState == State.Rotating)
		{
			// A new random duration is returned but no coroutine is started, so the spin that is
			// already running continues unchanged.
			return StartDurationRange.RandomValue();
		}
		
		if (rotationCoroutine != null)
		{
			// Cancelling a running stop leaves the state at Stopping, which lets the new start
			// coroutine begin the spin-up again from zero.
			rotationCoroutine.Cancel();
		}
		
		float duration				= StartDurationRange.RandomValue();
		rotationCoroutine			= this.StartCoroutineWrapper(startRotationCoroutine(duration));
		
		return duration;
	}
	
	public float StopRotation()
	{
		if (currentState == State.Stopping)
		{
			// The full duration is returned even when part of the stop has already passed.
			return StopDuration;
		}
		
		if (rotationCoroutine != null)
		{
			rotationCoroutine.Cancel();
		}
		
		// If the state is None, the stop coroutine's guard skips all of its work.
		rotationCoroutine			= this.StartCoroutineWrapper(stopRotationCoroutine(StopDuration));

		return StopDuration;
	}
	
	public void CancelRotation()
	{
		// The club keeps whatever angle it has, and LateUpdate stops turning it in None.
		currentState				= State.None;
		
		if (rotationCoroutine != null)
		{
			rotationCoroutine.Cancel();
			rotationCoroutine		= null;
		}
		
		rotationAudio.Stop();
	}
	
	private IEnumerator startRotationCoroutine(float duration)
	{
		// A start request is ignored if the club is already starting or rotating. StartRotation
		// does not cancel a spin-up that is still running.
		if (currentState == State.Stopping || currentState == State.None)
		{
			currentState				= State.Starting;
			
			rotationAudio.Play();
			
			currentRotationAmount		= 0f;
			rotationAudio.volume		= 0f;
			rotationAudio.pitch			= AudioPitchRange.Minimum;
			
			float elapsedTime			= 0f;
			while (elapsedTime < duration)
			{
				yield return null;
				
				// elapsedTime can pass duration on the last frame; Lerp clamps its fraction to 1,
				// so volume and pitch end at their targets.
				elapsedTime				+= Time.deltaTime;
				currentRotationAmount	= MathUtilities.EaseInCubic(elapsedTime, 0f, StartRotationAmount, duration);
				
				rotationAudio.volume	= Mathf.Lerp(0f, cachedRotationAudioVolume, elapsedTime / duration);
				rotationAudio.pitch		= Mathf.Lerp(AudioPitchRange.Minimum, AudioPitchRange.Maximum, elapsedTime / duration);
			}
			
			// Captured here so LateUpdate's Rotating branch continues from the club's current
			// angle.
			previousEulerAngles			= selfTransform.rotation.eulerAngles;
			
			currentState				= State.Rotating;
		}
	}
	
	private IEnumerator stopRotationCoroutine(float duration)
	{
		if (currentState == State.Starting || currentState == State.Rotating)
		{
			currentState				= State.Stopping;
			
			rotationAudio.Play();
			
			currentRotationAmount		= StopRotationAmount;
			rotationAudio.volume		= cachedRotationAudioVolume;
			rotationAudio.pitch			= AudioPitchRange.Maximum;
			
			float elapsedTime			= 0f;
			while (elapsedTime < duration)
			{
				yield return null;
				
				elapsedTime				+= Time.deltaTime;
				// This uses StopDuration rather than duration; StopRotation passes StopDuration,
				// so the two are equal.
				currentRotationAmount	= MathUtilities.EaseOutCubic(elapsedTime, StopRotationAmount, 0f, StopDuration);
				
				rotationAudio.volume	= Mathf.Lerp(cachedRotationAudioVolume, 0f, elapsedTime / StopDuration);
				rotationAudio.pitch		= Mathf.Lerp(AudioPitchRange.Maximum, AudioPitchRange.Minimum, elapsedTime / StopDuration);
			}
			
			currentState				= State.None;
		}		
	}
}
