using UnityEngine;

/// <summary>
/// This class reduces the drag of the ship when the velocity is above a certain threshold, so the ship slows down more
/// quickly at low velocity. This makes it slightly more difficult to keep the ship moving, making the engine charge more necessary.
/// </summary>
public class ReduceShipDragBasedOnVelocity : MonoBehaviour
{
	/// <summary>
	/// Above about 13.75 speed the drag is 85% of initialDrag, and below 10.5 it is unchanged. For
	/// example, at 12.125 the blend is 0.5, so drag is 0.925 × initialDrag.
	/// </summary>
	private static readonly float MinimumDragMultiplier = 0.85f;	// the minimum (and thus most severely the impact of drag is changed) of the drag multiplier of the engine
	private static readonly float LowVelocityThreshold = 10.5f;		// the velocity below which the drag will be unchanged from initialDrag
	private static readonly float HighVelocityThreshold = 13.75f;	// the velocity above which the drag will be multiplied by MinimumDragMultiplier
	
	private float initialDrag;
	
	private Rigidbody selfRigidbody;
	
	
	private ReduceShipDragBasedOnVelocity()
	{
		reduceDragEnabled = true;
	}
	
	
	// Lifecycle
	
	private void Awake()
	{
		selfRigidbody = GetComponent<Rigidbody>();
		// initialDrag is read from this object's rigidbody in Awake, but Start switches to the
		// ship's rigidbody. The base drag therefore comes from this object's own rigidbody.
		initialDrag = selfRigidbody.drag;
	}
	
	
	private void Start()
	{
		selfRigidbody = GameObject.FindWithTag("Ship").GetComponent<Rigidbody>();
	}
	
	
	private void FixedUpdate()
	{
		if (reduceDragEnabled)
        {
			// The speed is mapped onto 0..1 between the two thresholds and clamped at both ends.
			float lerpForLowToHighVelocity = Mathf.Clamp((selfRigidbody.velocity.magnitude - LowVelocityThreshold) / (HighVelocityThreshold - LowVelocityThreshold), 0f, 1f);
			selfRigidbody.drag = initialDrag * Mathf.Lerp(1f, MinimumDragMultiplier, lerpForLowToHighVelocity);
		}
	}
	
	
	// Properties
	
	public bool reduceDragEnabled { get; set; }
}
