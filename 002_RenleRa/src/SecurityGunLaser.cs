/*
 * Aims a laser along its start point's up axis and reports when something enters or leaves it.
 * Each physics step, while the beam is on screen or triggered, a raycast of up to 100 units runs
 * against five layers. Terrain shortens the beam and untriggers it. AIIgnore objects without an
 * override untrigger it and leave it at full length. Any other hit triggers it. The triggered
 * setter restarts the width pulse, swaps the material, and invokes the callbacks
 * SecurityGunController listens to, except on its first assignment in Start.
 */
using UnityEngine;
using System;
using System.Collections;

public class SecurityGunLaser : MonoBehaviour
{
	[Serializable]
	public class AnimationProperties
	{
		public float minScale;
		public float maxScale;
		public float frequency;
	}

	public Action ObjectEnteredLaserTrigger;
	public Action ObjectExitedLaserTrigger;
	
	public AnimationProperties untriggeredAnimationProperties;
	public AnimationProperties triggeredAnimationPropertes;
	public Material triggeredMat, untriggeredMat;
	public Transform laserPlaneTransform, laserStartPointTransform;
	
	CoroutineWrapper currentScaleAnimationCoroutine;
	
	bool _triggered;
	bool initialSetupComplete;
	
	ScreenVisibility screenVisibility;
	
	static readonly float MaxLaserDistance = 100f;

	void Awake()
	{
		// Awake caches this before the first FixedUpdate reads it.
		screenVisibility = laserPlaneTransform.GetComponent<ScreenVisibility>();
	}

	void Start()
	{
		triggered = false;
	}

	void FixedUpdate()
	{
		// This condition amounts to visible or triggered.
		if (screenVisibility.visible || (!screenVisibility.visible && triggered))
		{
			int layerMask = 1 << LayerMask.NameToLayer("ShipHitSphere") | 1 << LayerMask.NameToLayer("EnemyShip") | 1 << LayerMask.NameToLayer("AsteroidCollider")
				| 1 << LayerMask.NameToLayer("ShieldCollider") | 1 << LayerMask.NameToLayer("Terrain");

			RaycastHit hit;
			
			if (Physics.Raycast(new Ray(laserStartPointTransform.position, laserStartPointTransform.up), out hit, MaxLaserDistance, layerMask))
			{
				if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Terrain"))
				{
					// The setter restarts the animation and invokes callbacks on every assignment,
					// so each branch assigns only on a real change; without this, each physics
					// step would send duplicate events.
					if (triggered) { triggered = false; }
					
					setLaserVisualDistance(hit.distance);
				}
				// Ignore AIIgnore objects.
				else if (hit.collider.GetComponent<AIIgnore>() != null && hit.collider.GetComponent<AIIgnore>().turretShouldIgnore
				         && hit.collider.GetComponent<SecurityGunOverrideAIIgnore>() == null)
				{
					if (triggered) { triggered = false; }
					
					// Ignored objects do not cut the beam short, so it is drawn through them at
					// full length.
					setLaserVisualDistance(MaxLaserDistance);
				}
				else
				{
					if (!triggered) { triggered = true; }

					// The beam stops at the object that triggered it.
					setLaserVisualDistance(hit.distance);
				}
			}
			else
			{
				if (triggered) { triggered = false; }
				
				setLaserVisualDistance(MaxLaserDistance);
			}
		}
		else if (triggered) // !screenVisibility.visible
		{
			// Untrigger the laser when off-screen so we don't happen to stop over the player and continue damaging them.
			triggered = false;
		}
	}

	/// <summary>
	/// The beam's length is its local z scale, set to the hit distance.
	/// </summary>
	void setLaserVisualDistance(float distance)
	{
		Vector3 scale = laserPlaneTransform.localScale;
		scale.z = distance;
		laserPlaneTransform.localScale = scale;
	}

	/// <summary>
	/// Pulses the beam's width (x scale) without end. It alternates between an ease-out phase and
	/// an ease-in phase between the two bounds, each lasting 1/frequency seconds; a frequency of 2
	/// gives 0.5-second phases. It starts with the ease-out phase because growing begins false. Any
	/// overshoot past duration is dropped when elapsedTime resets.
	/// </summary>
	IEnumerator laserScaleAnimation(float minScale, float maxScale, float frequency)
	{
		bool growing = false;
		float duration = 1f / frequency;
		float elapsedTime = 0f;
		
		while (true)
		{
			yield return null;
			
			elapsedTime += Time.deltaTime;
			
			Vector3 scale = laserPlaneTransform.localScale;
			
			if (growing)
			{
				scale.x = MathUtilities.EaseInCubic(elapsedTime, minScale, maxScale, duration);
			}
			else
			{
				scale.x = MathUtilities.EaseOutCubic(elapsedTime, maxScale, minScale, duration);
			}
			
			laserPlaneTransform.localScale = scale;
			
			if (elapsedTime >= duration)
			{
				growing = !growing;
				elapsedTime = 0f;
			}
		}
	}

	public bool triggered
	{
		get { return _triggered; }

		private set
		{
			// Cancels the previous pulse so two coroutines never fight over the x scale.
			if (currentScaleAnimationCoroutine != null)
			{
				currentScaleAnimationCoroutine.Cancel();
			}
			
			currentScaleAnimationCoroutine = this.StartCoroutineWrapper(laserScaleAnimation(
				value ? triggeredAnimationPropertes.minScale : untriggeredAnimationProperties.minScale,
				value ? triggeredAnimationPropertes.maxScale : untriggeredAnimationProperties.maxScale,
				value ? triggeredAnimationPropertes.frequency : untriggeredAnimationProperties.frequency
			));
			
			laserPlaneTransform.GetComponent<Renderer>().material = value ? triggeredMat : untriggeredMat;

			// The first assignment comes from Start and sends no event, so the gun gets no exit
			// callback at startup.
			if (initialSetupComplete)
			{
				if (value && ObjectEnteredLaserTrigger != null)
				{
					ObjectEnteredLaserTrigger();
				}
				else if (!value && ObjectExitedLaserTrigger != null)
				{
					ObjectExitedLaserTrigger();
				}
			}

			if (!initialSetupComplete)
			{
				initialSetupComplete = true;
			}

			// The field is stored last, so handlers called above still read the old value through
			// the getter.
			_triggered = value;
		}
	}
}
