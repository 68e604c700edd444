/*
 * Keeps the ship inside the level by treating the level rectangle, grown by half a tile with
 * rounded corners, as a border. Start caches the rectangle's centre and corners. Each Update maps
 * the camera and the ship onto that border, giving a point on it and the outward normal there.
 * When the camera is past or near the border, Update shows the border background and the wind
 * particles beyond the camera's point. FixedUpdate uses the ship values from the last Update and,
 * while the ship is outside, pushes it back inward with a force that grows with time and distance.
 */
using UnityEngine;

/**
	Gameobject to push the ship back into the level when it is on or
	slightly beyond the bounds of the world.
 */
public class UniverseWind : MonoBehaviour
{

	public GameObject windParticles;
	public GameObject borderBackground;
	public float pushForceOverTime;
	/// <summary>
	/// The distance past the border, in world units, at which the particle ramp reaches 1 and the
	/// ship push curve reaches its steepest value.
	/// </summary>
	public float universeBoundsSize = 25.0f;
	/// <summary>
	/// The minimum distance beyond the border point at which the background is placed; the
	/// particles go windParticlesVisualOffset further out.
	/// </summary>
	public float visualOffset = 50.0f;

	private float windTimer = 0;

	/// <summary>
	/// This geometry is filled in Start. The level runs from x 0 to minus its width, so
	/// universeCenter is (-halfWidth, halfHeight) and the corners named Left lie at x 0.
	/// </summary>
	private float halfWidth;
	private float halfHeight;
	private Vector3 universeCenter;
	private Vector3 universeTopLeft;
	private Vector3 universeTopRight;
	private Vector3 universeBottomLeft;
	private Vector3 universeBottomRight;
	
	/// <summary>
	/// These are written in Update. FixedUpdate reads the ship values from the most recent Update,
	/// and the gizmos draw the camera values.
	/// </summary>
	private Vector3 shipPointOnBorder;
	private Vector3 cameraPointOnBorder;
	private Vector3 shipVector;
	private Vector3 shipDirectionVector;
	private Vector3 cameraVector;
	private Vector3 cameraDirectionVector;
	private float lookAngle;
	private float bufferRadius;

	private static readonly float VectorSimilarityThreashold = 0.99f;
	private static readonly float windParticlesVisualOffset = 25.0f;

	private Rigidbody shipRigidbody;
	private Transform shipTransform;
	private Transform windTransform;
	private Transform borderTransform;
	private Transform cameraTransform;
	private ParticleTrails particleTrails;
	
	// Use this for initialization
	void Start()
	{
		GameObject ship = GameObject.FindGameObjectWithTag("Ship");
		shipRigidbody = ship.GetComponent<Rigidbody>();
		shipTransform = ship.transform;
		windTransform = windParticles.GetComponent<Transform>();
		borderTransform = borderBackground.GetComponent<Transform>();
		cameraTransform = GameObject.FindGameObjectWithTag("CameraMount").GetComponent<Transform>();
		particleTrails = windParticles.GetComponent<ParticleTrails>();

		CampaignLevelController levelController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();

		halfWidth = levelController.tileMap.width * LevelTileProperties.TileUnitSize * 0.5f;
		halfHeight = levelController.tileMap.height * LevelTileProperties.TileUnitSize * 0.5f;
		// The border sits half a tile outside the level edges, and its corners are quarter circles
		// of this radius.
		bufferRadius = LevelTileProperties.TileUnitSize * 0.5f;

		universeCenter = new Vector3(-halfWidth, halfHeight, 0);
		universeTopLeft = universeCenter + new Vector3(halfWidth, halfHeight, 0);
		universeTopRight = universeCenter + new Vector3(-halfWidth, halfHeight, 0);
		universeBottomLeft = universeCenter + new Vector3(halfWidth, -halfHeight, 0);
		universeBottomRight = universeCenter + new Vector3(-halfWidth, -halfHeight, 0);
	}

	void Update()
	{
		// Each offset runs from the border point to the target; when it points along the outward
		// normal, the target is beyond the border.
		calculateUniverseWindShape(cameraTransform, out cameraPointOnBorder, out cameraDirectionVector);
		calculateUniverseWindShape(shipTransform, out shipPointOnBorder, out shipDirectionVector);
		cameraVector = cameraTransform.position - cameraPointOnBorder;
		shipVector = shipTransform.position - shipPointOnBorder;

		float cameraVectorSqrMagnitude = cameraVector.sqrMagnitude;

		// The border visuals turn on when the camera is past the border, or within bufferRadius of
		// its border point, which also covers positions just inside.
		if (MathUtilities.VectorSimilarity(cameraVector, cameraDirectionVector) >= VectorSimilarityThreashold || cameraVectorSqrMagnitude < (bufferRadius * bufferRadius))
		{
			if (!borderBackground.activeSelf)
			{
				borderBackground.SetActive(true);
			}

			if (particleTrails.isStopped)
			{
				particleTrails.Play();
			}

			// Vector3.Angle is unsigned (0 to 180), so normals with y at or below zero are
			// mirrored to give a 0 to 360 angle; straight down gives 90, then 270.
			lookAngle = Vector3.Angle(Vector3.right, cameraDirectionVector);
			lookAngle = (cameraDirectionVector.y > 0) ? lookAngle : 360.0f - lookAngle;

			// Squares are compared to avoid a square root. The distance stays at visualOffset
			// until the camera is farther out than that, then follows the camera: with
			// visualOffset 50, a camera 30 past gives 50 and one 70 past gives 70.
			Vector3 backgroundPosition = cameraPointOnBorder + cameraDirectionVector.normalized * (
				(visualOffset * visualOffset > cameraVectorSqrMagnitude) ? visualOffset : cameraVector.magnitude);

			borderTransform.position = new Vector3(backgroundPosition.x, backgroundPosition.y, borderTransform.position.z);
			borderTransform.rotation = Quaternion.Euler(0, 0, lookAngle);

			// The particles move and ramp only when the camera is actually past the border, not in
			// the buffer-only case.
			if (MathUtilities.VectorSimilarity(cameraVector, cameraDirectionVector) >= VectorSimilarityThreashold)
			{
				// The ramp follows squared distance, mapping 0 to universeBoundsSize squared onto
				// 0 to 1.
				float curve = MathUtilities.RescaleToRange(0, universeBoundsSize * universeBoundsSize, 0, 1, cameraVectorSqrMagnitude);

				Vector3 particlesPosition = cameraPointOnBorder + cameraDirectionVector.normalized * (windParticlesVisualOffset + (
					(visualOffset * visualOffset > cameraVectorSqrMagnitude) ? visualOffset : cameraVector.magnitude));

				windTransform.position = new Vector3(particlesPosition.x, particlesPosition.y, windTransform.position.z);
				windTransform.rotation = Quaternion.Euler(lookAngle, 270, 0);

				particleTrails.particleRamp = curve;
			}
		}
		else
		{
			if (borderBackground.activeSelf)
			{
				borderBackground.SetActive(false);
			}

			if (particleTrails.isPlaying)
			{
				particleTrails.Stop();
			}
		}
	}

	void FixedUpdate()
	{
		if (MathUtilities.VectorSimilarity(shipVector, shipDirectionVector) >= VectorSimilarityThreashold)
		{
			// The value is mapped onto 0 to 0.99, then c/(1-c) is applied: 0.5 gives 1, 0.9 gives
			// 9 and 0.99 gives 99, so the push rises steeply as the ship nears universeBoundsSize.
			float curve = MathUtilities.RescaleToRange(0, universeBoundsSize * universeBoundsSize, 0, 0.99f, shipVector.sqrMagnitude);
			curve = curve / (1 - curve);

			// The normal points outward, so negating it pushes the ship inward; acceleration mode
			// ignores mass.
			Vector3 force = -1 * shipDirectionVector * ((pushForceOverTime * windTimer) + curve);
			shipRigidbody.AddForce(force, ForceMode.Acceleration);

			windTimer += TimeManager.fixedDeltaTime;
		}
		else
		{
			// Any fixed step with the ship back inside resets the timer, so the time term starts
			// again from zero on the next exit.
			windTimer = 0.0f;
		}
	}

	/// <summary>
	/// Before Start has run, every cached value is zero, so the shapes collapse at the origin.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireCube(universeCenter, new Vector3(halfWidth * 2, halfHeight * 2, 1));
		Gizmos.DrawWireCube(universeCenter, new Vector3(halfWidth * 2 + 2 * bufferRadius, halfHeight * 2 + 2 * bufferRadius, 1));

		Gizmos.DrawWireSphere(universeTopLeft, bufferRadius);
		Gizmos.DrawWireSphere(universeTopRight, bufferRadius);
		Gizmos.DrawWireSphere(universeBottomLeft, bufferRadius);
		Gizmos.DrawWireSphere(universeBottomRight, bufferRadius);

		if (cameraTransform != null)
		{
			Gizmos.DrawLine(universeCenter, cameraPointOnBorder);
			Gizmos.DrawLine(cameraPointOnBorder, cameraPointOnBorder + (cameraDirectionVector) * visualOffset);
			Gizmos.DrawLine(universeCenter, cameraTransform.position);
		}
	}

	/// <summary>
	/// Splits the plane by the diagonals through the rectangle's corners. When |x|/|y| of the
	/// offset from the centre is below halfWidth/halfHeight, the target belongs to the top or
	/// bottom edge; otherwise it belongs to a side. Within that sector, a target beyond a corner
	/// gets the direction from that corner and a point bufferRadius out from it. Otherwise, the
	/// point lies on the straight edge level with the target, and the direction is the axis normal.
	/// </summary>
	private void calculateUniverseWindShape(Transform targetTransform, out Vector3 targetPointOnBorder, out Vector3 targetDirectionVector)
	{
		Vector3 universePositionVector = targetTransform.position - universeCenter;

		// With a y offset of 0, the division gives infinity, and at the exact centre it gives NaN;
		// both fail the comparison and fall to the side branch.
		if (Mathf.Abs(universePositionVector.x) / Mathf.Abs(universePositionVector.y) < halfWidth / halfHeight)
		{
			if (targetTransform.position.y < universeCenter.y)
			{
				if (targetTransform.position.x < universeBottomRight.x)
				{
					targetDirectionVector = (targetTransform.position - universeBottomRight).normalized;
					targetPointOnBorder = universeBottomRight + targetDirectionVector * bufferRadius;
				}
				else if (targetTransform.position.x > universeBottomLeft.x)
				{
					targetDirectionVector = (targetTransform.position - universeBottomLeft).normalized;
					targetPointOnBorder = universeBottomLeft + targetDirectionVector * bufferRadius;
				}
				else
				{
					Vector3 projection = Vector3.right * Vector3.Dot(Vector3.right, universePositionVector);
					// This point has the target's x and lies bufferRadius below the bottom edge,
					// at y equal to minus bufferRadius.
					targetPointOnBorder = universeCenter - new Vector3(-projection.x, halfHeight + bufferRadius, 0);
					targetDirectionVector = Vector3.down;
				}
			}
			else
			{
				if (targetTransform.position.x < universeTopRight.x)
				{
					targetDirectionVector = (targetTransform.position - universeTopRight).normalized;
					targetPointOnBorder = universeTopRight + targetDirectionVector * bufferRadius;
				}
				else if (targetTransform.position.x > universeTopLeft.x)
				{
					targetDirectionVector = (targetTransform.position - universeTopLeft).normalized;
					targetPointOnBorder = universeTopLeft + targetDirectionVector * bufferRadius;
				}
				else
				{
					Vector3 projection = Vector3.right * Vector3.Dot(Vector3.right, universePositionVector);
					targetPointOnBorder = universeCenter + new Vector3( projection.x, halfHeight + bufferRadius, 0);
					targetDirectionVector = Vector3.up;
				}
			}
		}
		else
		{
			if (targetTransform.position.x < universeCenter.x)
			{
				if (targetTransform.position.y < universeBottomRight.y)
				{
					targetDirectionVector = (targetTransform.position - universeBottomRight).normalized;
					targetPointOnBorder = universeBottomRight + targetDirectionVector * bufferRadius;
				}
				else if (targetTransform.position.y > universeTopRight.y)
				{
					targetDirectionVector = (targetTransform.position - universeTopRight).normalized;
					targetPointOnBorder = universeTopRight + targetDirectionVector * bufferRadius;
				}
				else
				{
					Vector3 projection = Vector3.up * Vector3.Dot(Vector3.up, universePositionVector);
					targetPointOnBorder = universeCenter - new Vector3(halfWidth + bufferRadius, -projection.y, 0);
					targetDirectionVector = Vector3.left;
				}
			}
			else
			{
				if (targetTransform.position.y < universeBottomLeft.y)
				{
					targetDirectionVector = (targetTransform.position - universeBottomLeft).normalized;
					targetPointOnBorder = universeBottomLeft + targetDirectionVector * bufferRadius;
				}
				else if (targetTransform.position.y > universeTopLeft.y)
				{
					targetDirectionVector = (targetTransform.position - universeTopLeft).normalized;
					targetPointOnBorder = universeTopLeft + targetDirectionVector * bufferRadius;
				}
				else
				{
					Vector3 projection = Vector3.up * Vector3.Dot(Vector3.up, universePositionVector);
					// Right here is the +x side: the point lies at x equal to bufferRadius, at the
					// target's height.
					targetPointOnBorder = universeCenter + new Vector3(halfWidth + bufferRadius, projection.y, 0);
					targetDirectionVector = Vector3.right;
				}
			}
		}
	}
}
