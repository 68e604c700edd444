/*
 * Drives a walking boss body. Each frame it eases the animator's SoftVelX toward VelX. On contact
 * with the ship hit sphere or a shield, it bounces sideways. When the ship is about to be
 * destroyed, it freezes. Mecanim animation events spawn footstep dust and shake the camera.
 */
using UnityEngine;

public class OrionWalkerController : MonoBehaviour
{
	public float attachedReboundForceFromShip;
	public Transform footLeftTransform, footRightTransform;
	public bool shakeScreenOnFootsteps;
	
	public GameObject footstepDustPrefab;
	
	Transform selfTransform;
	Rigidbody selfRigidbody;
	Animator animator;
	
	static readonly float SoftVelXSpeed = 6.0f, ShipDestroyedDrag = Mathf.Infinity;
	
	void OnEnable()
	{
		// This subscription is paired with the removal in OnDisable, so a disabled walker gets no
		// ship events.
		EventManager.SharedInstance.AddListener<ShipWillDestroyEvent>(shipWillDestroyEventHandler);
	}

	void OnDisable()
	{
		EventManager.SharedInstance.RemoveListener<ShipWillDestroyEvent>(shipWillDestroyEventHandler);
	}

	void Awake()
	{
		selfTransform = GetComponent<Transform>();
		selfRigidbody = GetComponent<Rigidbody>();
		animator = GetComponent<Animator>();
	}
	
	void Update()
	{
		if (TimeManager.timeScaleActive)
		{
			// Moves SoftVelX by a fixed step each frame. With a fixedDeltaTime of 0.02 the step is
			// 0.12. There is no dead zone, so once SoftVelX reaches VelX it alternates around it.
			float softVelX = animator.GetFloat("SoftVelX");
			
			if (softVelX < animator.GetFloat("VelX"))
			{
				softVelX += TimeManager.fixedDeltaTime * SoftVelXSpeed;
			}
			else
			{
				softVelX -= TimeManager.fixedDeltaTime * SoftVelXSpeed;
			}
			
			animator.SetFloat("SoftVelX", softVelX);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("ShipHitSphere") || other.CompareTag("Shield"))
		{
			// Points from the collider's center toward this walker.
			Vector3 fromCenterToCollision = selfTransform.position - other.GetComponent<Transform>().position;
			
			Vector3 forceDirection;
			
			// Picks whichever of right or -right VectorSimilarity rates as agreeing with that
			// direction, so the push is sideways along the body's own axis.
			if (MathUtilities.VectorSimilarity(fromCenterToCollision, selfTransform.right) > 0)
			{
				forceDirection = selfTransform.right;
			}
			else
			{
				forceDirection = -selfTransform.right;
			}
			
			// Velocity is cleared first so that the rebound, which ignores mass under
			// VelocityChange, becomes the whole new velocity.
			selfRigidbody.velocity = Vector3.zero;
			selfRigidbody.AddForce(attachedReboundForceFromShip * forceDirection, ForceMode.VelocityChange);
		}
	}

	void shipWillDestroyEventHandler(ShipWillDestroyEvent e)
	{
		selfRigidbody.velocity = Vector3.zero;
		// Infinite drag stops the body from moving again.
		selfRigidbody.drag = ShipDestroyedDrag;
	}

	/// <summary>
	/// Animation events call these methods by name, and each places dust at the matching foot.
	/// </summary>
	void MecanimEventLeftFootstep()
	{
		Instantiate(footstepDustPrefab, footLeftTransform.position, Quaternion.identity);

		ShakeCameraMinor();
	}

	void MecanimEventRightFootstep()
	{
		Instantiate(footstepDustPrefab, footRightTransform.position, Quaternion.identity);

		ShakeCameraMinor();
	}

	void MecanimEventOrionLand()
	{
		// A landing always shakes the camera, whatever shakeScreenOnFootsteps is set to.
		GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Medium);
	}

	void ShakeCameraMinor()
	{
		if (shakeScreenOnFootsteps)
		{
			GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Minor, false);
		}
	}
}
