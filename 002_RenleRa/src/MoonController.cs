/*
 * Moves a moon in a circular orbit around a parent object and draws its orbit ring. MoonSpawner
 * instantiates the moon and calls Setup, which stores the orbit values and creates the ring. Until
 * Setup runs, orbitalParentTransform is null and FixedUpdate leaves the moon where it is. Each
 * fixed step advances the angle, places the moon, turns the ring and estimates velocity from the
 * change in position. OnTriggerEnter uses that estimate to reverse the orbit when the ship is hit.
 * Update keeps the rim light facing the parent while the surface plane spins.
 */
using UnityEngine;
using System;

public class MoonController : MonoBehaviour
{
	public float impactDamageDealtToShip = 5f;
	public float impactDamageDealtToOthers = 5f;
	public float impactForce = 44f;
	
	public GameObject walkerPrefab;
	public GameObject missileWalkerPrefab;

	public MoonVisualProperties visualProperties;

	public GameObject moonOrbitPrefab;

	/// <summary>
	/// The approximate velocity based on the last FixedUpdates changes in position.
	/// </summary>
	private Vector3 approximateVelocity;
	private Vector3 previousPosition;

	private Transform moonOrbitTransform;

	/// <summary>
	/// Degrees per second for the surface plane's spin, picked in Awake between -10 and 10.
	/// </summary>
	private float spinSpeed;

	#region cache
	private Transform selfTransform;
	private Transform orbitalParentTransform;
	#endregion

	#region properties
	/// <summary>
	/// Uses only the x scale, so it matches the visible size only when the moon is scaled
	/// uniformly.
	/// </summary>
	public float radius
	{
		get
		{
			return GetComponent<SphereCollider>().radius*selfTransform.localScale.x;
		}
	}
	
	public GameObject orbitalParent
	{
		get;
		private set;
	}
	
	public float orbitalRadius
	{
		get;
		private set;
	}

	/// <summary>
	/// Radians per second.
	/// </summary>
	public float angularVelocity
	{
		get;
		private set;
	}

	public float previousAngle
	{
		get;
		private set;
	}

	public GameObject moonOrbitRenderer
	{
		get;
		private set;
	}
	#endregion

	#region Unity Events
	void Awake ()
	{
		selfTransform = GetComponent<Transform>();
		setupTexture();
		
		spinSpeed = UnityEngine.Random.Range(-10f, 10f);
	}

	void Update()
	{
		if (orbitalParentTransform != null)
		{
			// Turns the rim light by the z angle between its current up axis and the direction to
			// the parent, so its up axis ends up pointing at the parent.
			visualProperties.rimLightPlane.transform.Rotate(0f, 0f, Quaternion.FromToRotation(visualProperties.rimLightPlane.transform.up, orbitalParentTransform.position - selfTransform.position).eulerAngles.z);
		}

		// Legacy from Planet class.
		visualProperties.plane.transform.Rotate(0f, 0f, spinSpeed*Time.deltaTime);
	}

	void FixedUpdate()
	{
		if (orbitalParentTransform != null)
		{
			#region Orbit
			// Example: an angularVelocity of 0.5 with a 0.02 s step advances the angle by 0.01
			// rad. The sum goes through MathUtilities.CyclicClamp with a 2π period.
			float angle = MathUtilities.CyclicClamp(previousAngle + angularVelocity*TimeManager.fixedDeltaTime, 2*Mathf.PI);
			previousAngle = angle;
			
			Vector3 parentPosition = orbitalParentTransform.position;
			// Zeroing z keeps the parent's depth out of the sum, so the moon keeps its own z.
			parentPosition.z = 0f;
			
			selfTransform.position = parentPosition + new Vector3(Mathf.Cos(angle)*orbitalRadius, Mathf.Sin(angle)*orbitalRadius, selfTransform.position.z);
			moonOrbitTransform.rotation = Quaternion.Euler(0f, 0f, angle*Mathf.Rad2Deg);
			#endregion
			
			// A zero step, as when time is stopped, would divide by zero, so the estimate is set
			// to zero instead.
			if (TimeManager.fixedDeltaTime > 0f)
			{
				approximateVelocity = (selfTransform.position - previousPosition)/(TimeManager.fixedDeltaTime);
			}
			else
			{
				approximateVelocity = Vector3.zero;
			}
			previousPosition = selfTransform.position;
		}
	}


	void OnTriggerEnter(Collider other)
	{
		if ((other.CompareTag("ShipHitSphere")) ||
		    (other.CompareTag("Shield")))
		{
			Transform shipTransform = GameObject.FindWithTag("Ship").transform;
			
			Vector3 shipVelocity = shipTransform.GetComponent<Rigidbody>().velocity;

			Vector3 vectorToShip = shipTransform.position - selfTransform.position;
			
			if ((Vector3.Dot(vectorToShip, approximateVelocity) > 0) ||
			    (Vector3.Dot(shipVelocity, approximateVelocity) < 0))

			{
				// This is so that moons don't jump back and forth when the ship is inside them.
				angularVelocity *= -1f;
			}
		}
	}
	#endregion

	public void Setup(GameObject orbitalParent, float orbitalRadius, float angularVelocity, float startingAngle)
	{
		previousAngle = startingAngle;

		this.orbitalParent = orbitalParent;
		this.orbitalRadius = orbitalRadius;
		this.angularVelocity = angularVelocity;
		
		orbitalParentTransform = orbitalParent.GetComponent<Transform>();

		moonOrbitRenderer = Instantiate(moonOrbitPrefab, orbitalParentTransform.position, Quaternion.identity) as GameObject;
		moonOrbitTransform = moonOrbitRenderer.GetComponent<Transform>();
		moonOrbitRenderer.GetComponent<OrbitRenderer>().radius = orbitalRadius;
		moonOrbitTransform.parent = orbitalParentTransform;
	}

	private void setupTexture()
	{
		visualProperties.plane.GetComponent<Renderer>().material = visualProperties.materialPrefabs[UnityEngine.Random.Range(0, visualProperties.materialPrefabs.Length)];
		visualProperties.plane.GetComponent<Renderer>().material.mainTextureScale = new Vector2((float)MathUtilities.RandomPositiveNegative(), (float)MathUtilities.RandomPositiveNegative());
	}
}
