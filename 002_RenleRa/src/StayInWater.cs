using UnityEngine;


/// <summary>
/// Keeps the body inside water: while out, it is pulled back toward the last water or found terrain
/// with growing force.
/// </summary>
public class StayInWater : MonoBehaviour {
#region Private Static Constatns
	private static float WaterSphereGravity = 40.0f;
	private static float WaterSphereReEntryGravityBoost = 6.0f;
	private static float WaterSphereExitVeloctyReduction = 0.7f;
	private static float WaterSphereMaxGravityForce = 40.0f;
#endregion

#region Private Instance Attributes
	/// <summary>
	/// Counted rather than a flag so overlapping water triggers only release the body once every
	/// one has been exited.
	/// </summary>
	private CountedBoolean instanceInWater;
	private float instanceTimeOutOfWater = 0.0f;

	// NOTE: All of these below are to help speed up performance in the event that collider.transform is called frequently or other fun things
	private Rigidbody cachedAttachedRigidbody;
	private Transform gravitySourceTransform;
	private Transform cachedRigidbodyTransform;
#endregion

#region Unity Methods
	void Awake() {
		cachedAttachedRigidbody = GetComponent<Collider>().attachedRigidbody;
		cachedRigidbodyTransform = cachedAttachedRigidbody.GetComponent<Transform>();
	}
	
	void Start() {
		if (GameObject.FindWithTag("LevelDetails").GetComponent<ThemeController>().themeType == ThemeType.Underwater) {
			// Underwater themes count as already in water, so the pull-back never runs.
			instanceInWater++;
		} else {
			GetComponent<TerrainFinder>().SearchForTerrain((GameObject foundTerrain) => {
				gravitySourceTransform = foundTerrain.transform;
			});
		}
	}
	
	void FixedUpdate() {
		if (!instanceInWater && gravitySourceTransform != null) {
			
			Vector3 gravVec = gravitySourceTransform.position - cachedRigidbodyTransform.position;
			// Z is dropped so the pull stays in the 2D plane.
			gravVec = new Vector3(gravVec.x, gravVec.y, 0);
			gravVec = gravVec.normalized;
			
			// Pull grows with time out of water and caps at 40, e.g. 0.5 s gives 20 and 1 s or
			// longer gives 40.
			float gravity = Mathf.Clamp(WaterSphereGravity * instanceTimeOutOfWater, 0.0f, WaterSphereMaxGravityForce);
			
			cachedAttachedRigidbody.AddForce(gravVec * gravity, ForceMode.Acceleration);
			
			instanceTimeOutOfWater += TimeManager.fixedDeltaTime;
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("WaterTerrain")) {
			instanceInWater++;
			
			gravitySourceTransform = other.GetComponent<Transform>();
			
			// Resetting here makes the next exit start again from zero pull.
			instanceTimeOutOfWater = 0.0f;
			
			/// @NOTE: This manual force is meant to retain a certain entry speed into the water, however it causes a strange effect where the sun hops in the water.
			
			Vector3 gravVec = gravitySourceTransform.position - cachedRigidbodyTransform.position;
			gravVec = new Vector3(gravVec.x, gravVec.y, 0);
			gravVec = gravVec.normalized;
			
			// A one-off velocity change of 6 toward the water centre keeps the entry speed up.
			cachedAttachedRigidbody.AddForce(gravVec * WaterSphereReEntryGravityBoost, ForceMode.VelocityChange);
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.CompareTag("WaterTerrain")) {
			instanceInWater--;
			
			// Leaving water keeps 70 percent of the velocity.
			cachedAttachedRigidbody.velocity *= WaterSphereExitVeloctyReduction;
		}
	}
#endregion
}
