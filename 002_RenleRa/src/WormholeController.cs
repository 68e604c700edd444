/*
 * Blends a wormhole between a stationary and a travelling look, switches its particles, camera
 * focus, camera sway and looping sound when `travelling` changes, and pushes the ship back toward
 * the wormhole's centre. Setting `travelling` starts or stops those effects at once. `Update` then
 * moves `magnitude` toward 1 or 0, and `setWormholeSpeed` turns it into texture speeds, tiling and
 * burn values. Both `RandomRotation` and leaving travel cancel any running tilt before starting a
 * new one, so only one tilt runs at a time. `Start` creates the audio source, so it must run
 * before `travelling` is first set.
 */
using UnityEngine;
using System.Collections;

public class WormholeController : MonoBehaviour
{
	/// <summary>
	/// Distance from the wormhole's x/y position beyond which `FixedUpdate` pulls the ship back;
	/// `borderForce` is that pull's acceleration.
	/// </summary>
	public float borderRadius;
	public float borderForce;

	public WormholeVisualProperties visualPropertiesActive; // When travelling
	public WormholeVisualProperties visualPropertiesInactive; // When stationary
	
	/// <summary>
	/// Change of `magnitude` per second; a value of 0.5 takes 2 seconds to go from 0 to 1.
	/// </summary>
	public float wormholeSwitchingSpeed;
	
	public ParticleSystem dotParticles;
	public ParticleSystem lineParticles;
	public ParticleSystem starParticles;
	
	public WormholeTextureAnimator bgCylinderTextureAnimator;
	public WormholeTextureAnimator fogCylinderTextureAnimator;

	public GameObject endFunnel;
	public GameObject endFunnelStationary;

	public GameObject cameraZoomRegion;

	public GameObject wormholeAudioLoop;

	private GameObject ship;
	private Transform selfTransform;
	private Transform shipTransform;
	private Rigidbody shipRigidbody;

	/// <summary>
	/// A duration in seconds is drawn for each tilt; the X and Y ranges are in degrees, and each
	/// angle's sign is chosen separately.
	/// </summary>
	private static readonly Rangef RotationDurationRange = new Rangef(1.2f, 1.9f);
	private static readonly Rangef RotationXRange = new Rangef(10f, 28f);
	private static readonly Rangef RotationYRange = new Rangef(10f, 28f);

	private CoroutineTimer rotationTimer;
	private CoroutineWrapper rotationCoroutine;

	private AudioSource audioLoopAudioSource;

	private static readonly float wormholeAudioFadeInDuration = 1.5f;
	private static readonly float wormholeAudioFadeOutDuration = 1f;
	
	public bool centeringForceEnabled { get; set; }
	
	private bool _travelling;
	public bool travelling
	{
		get { return _travelling; }
		set
		{
			// The setter does not check for an unchanged value, so every assignment reruns the
			// effects below.
			_travelling = value;
			
			lineParticles.enableEmission = value;
			dotParticles.enableEmission = value;
			starParticles.enableEmission = value;
			
			if (value) // While travelling...
			{
				GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().RegisterCameraFocusTarget(cameraZoomRegion);
				GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().BeginSwaying();
				
				// Start audio loop.
				audioLoopAudioSource.Play();
				
				// Crossfade-in wormhole audio loop.
				StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(wormholeAudioFadeInDuration, delegate(float elapsedTime, float deltaTime)
				{
					// Ramps from silence to the volume captured in `Start`; 0.75 s into the 1.5 s
					// fade gives half that volume.
					audioLoopAudioSource.volume = Mathf.Lerp(0f, audioLoopInitialVolume, elapsedTime/wormholeAudioFadeInDuration);
				}
				));
			}
			else // While stationary
			{
				GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().UnregisterCameraFocusTarget(cameraZoomRegion);
				GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().EndSwaying();
				
				// Crossfade-out wormhole audio loop.
				StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(wormholeAudioFadeOutDuration, delegate(float elapsedTime, float deltaTime)
				{
					audioLoopAudioSource.volume = Mathf.Lerp(audioLoopInitialVolume, 0f, elapsedTime/wormholeAudioFadeOutDuration);
				}
				));
				
				// Stopping travel eases the tilt back to zero rotation, replacing any random tilt
				// still in progress.
				if (rotationCoroutine != null)
				{
					rotationCoroutine.Cancel();
				}
				rotationCoroutine = this.StartCoroutineWrapper(rotateWormhole(true));
			}
		}
	}

	/// <summary>
	/// 0 means the stationary look and 1 the travelling look; `Update` keeps it within that range.
	/// </summary>
	private float magnitude;

	/// <summary>
	/// Volume set on the audio prefab, used as the full level for the fades.
	/// </summary>
	private float audioLoopInitialVolume;

	private void Awake()
	{
		selfTransform = transform;
	}

	private void Start()
	{
		ship = GameObject.FindWithTag("Ship");
		shipTransform = ship.transform;
		shipRigidbody = ship.GetComponent<Rigidbody>();

		setWormholeSpeed(0f);

		lineParticles.enableEmission = false;
		dotParticles.enableEmission = false;
		starParticles.enableEmission = false;

		GameObject wormholeAudioLoopObject = Instantiate(wormholeAudioLoop, GetComponent<Transform>().position, Quaternion.identity) as GameObject;

		audioLoopAudioSource = wormholeAudioLoopObject.GetComponent<AudioSource>();
		audioLoopInitialVolume = audioLoopAudioSource.volume;

		// Stays silent until travelling fades it in.
		audioLoopAudioSource.volume = 0f;
	}

	private void Update()
	{
		if (travelling && magnitude < 1f)
		{
			// With a speed of 2 and a 0.1 s frame, `magnitude` rises by 0.2 per frame.
			magnitude += Time.deltaTime * wormholeSwitchingSpeed;
			magnitude = Mathf.Clamp(magnitude, 0f, 1f);

			setWormholeSpeed(magnitude);
		}
		else if (!travelling && magnitude > 0f)
		{
			magnitude -= Time.deltaTime * wormholeSwitchingSpeed;
			magnitude = Mathf.Clamp(magnitude, 0f, 1f);
			
			setWormholeSpeed(magnitude);
		}
	}

	private void FixedUpdate()
	{
		if (ship.activeSelf && centeringForceEnabled) // Center the Ship within a certain radius by applying a force.
		{
			// Only the wormhole's x and y are used; its z is replaced with 0.
			Vector3 offset = shipTransform.position - new Vector3(selfTransform.position.x, selfTransform.position.y, 0);
			float distanceSquared = offset.sqrMagnitude;
			// Comparing squared values avoids a square root; a radius of 3 gives a threshold of 9.
			if (distanceSquared > borderRadius * borderRadius)
			{
				// Acceleration mode ignores the ship's mass, so the pull toward the centre has the
				// same strength at any distance past the border.
				shipRigidbody.AddForce((-offset.normalized) * borderForce, ForceMode.Acceleration);
			}
		}
	}

	private void setWormholeSpeed(float magnitude)
	{
		// SmoothStep eases both ends: a magnitude of 0.25 becomes 0.15625, and 0.5 stays 0.5.
		float value = Mathf.SmoothStep(0f, 1f, magnitude);
		bgCylinderTextureAnimator.textureSpeed = Vector2.Lerp(visualPropertiesInactive.bgCylinderTextureSpeed, visualPropertiesActive.bgCylinderTextureSpeed, value);
		fogCylinderTextureAnimator.textureSpeed = Vector2.Lerp(visualPropertiesInactive.fogCylinderTextureSpeed, visualPropertiesActive.fogCylinderTextureSpeed, value);

		bgCylinderTextureAnimator.gameObject.GetComponent<Renderer>().material.SetTextureScale("_MainTex", Vector2.Lerp(visualPropertiesInactive.bgCylinderTiling, visualPropertiesActive.bgCylinderTiling, value));

		endFunnel.GetComponent<Renderer>().material.SetFloat("_Burn", Mathf.Lerp(visualPropertiesInactive.endFunnelBurn, visualPropertiesActive.endFunnelBurn, value));

		endFunnelStationary.GetComponent<Renderer>().material.SetFloat("_Burn", Mathf.Lerp(visualPropertiesInactive.endFunnelStationaryBurn, visualPropertiesActive.endFunnelStationaryBurn, value));
	}

	public void RandomRotation()
	{
		if (rotationCoroutine != null)
		{
			rotationCoroutine.Cancel();
		}
		rotationCoroutine = this.StartCoroutineWrapper(rotateWormhole(false));
	}

	private IEnumerator rotateWormhole(bool zeroRotation)
	{
		Vector3 startRotation = selfTransform.rotation.eulerAngles;
		// `eulerAngles` returns 0 to 360; angles above the range maximum are shifted negative so
		// that 350 becomes -10 and the tilt takes the short way.
		startRotation.x = startRotation.x > RotationXRange.Maximum ? startRotation.x - 360 : startRotation.x;
		startRotation.y = startRotation.y > RotationXRange.Maximum ? startRotation.y - 360 : startRotation.y;

		Vector3 endRotation;
		if (zeroRotation)
		{
			endRotation = Vector3.zero;
		}
		else
		{
			// The z angle stays 0, so the wormhole only tilts around x and y.
			endRotation = new Vector3(MathUtilities.RandomPositiveNegative()*RotationXRange.RandomValue(), MathUtilities.RandomPositiveNegative()*RotationYRange.RandomValue(), 0f);
		}

		float duration = RotationDurationRange.RandomValue();

		float elapsedTime = 0f;
		while (elapsedTime < duration)
		{
			// Waits a frame before each step, so the first pose is set after one frame's time has
			// passed; the loop ends once the elapsed time reaches the duration.
			yield return null;
			elapsedTime += Time.deltaTime;

			selfTransform.rotation = Quaternion.Euler(MathUtilities.Ease(startRotation, endRotation, elapsedTime, duration, true, MathUtilities.EaseInOutCubic));
		}
	}
}
