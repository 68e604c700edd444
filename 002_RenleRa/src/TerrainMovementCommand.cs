using System;
using UnityEngine;

/// <summary>
/// Moves a GameObject to be attached to terrain, based on the positioning of multiple sets of raycasts. When not attached
/// to terrain, it will move towards the object identified by the TerrainFinder class. It will also continue to plummet
/// downwards until it reaches terrain once again.
/// </summary>
public class TerrainMovementCommand : BehaviourCommand
{
    [Serializable]
    public class TerrainMovementRayProperties
    {
        public float distanceFromCenter;

        public float attachedRayLength;

        public float unattachedRayLength;

        public float originOffsetY;
    }

    [Serializable]
    public class PauseProperties
    {
        public bool enablePausing;

        public float pauseSqrDistance;

        /// <summary>Used to determine whether the associated game object can pause. If it's out of range, then no pause can occur.</summary>
        public CheckDistanceFromShip checkDistanceFromShip { get; set; }

        public bool paused { get; set; }
    }

    public TerrainFinder.TerrainType terrainType;

    public TerrainMovementRayProperties verticalRayProperties;

    public TerrainMovementRayProperties horizontalRayProperties;

    public float fallForceMagnitude = 8.0f;

    public float linearFallSpeed = 10.0f;

    public float positionOffsetY;

    public float maxFallingRotationDegrees;

    public float maxAttachedRotationDegrees;

    public bool useLinearFallingMovement;

    public bool rotateOnCollisionWhenNotGrounded;

    public bool dontCastRaysOnceGrounded;

    /// <summary>Whether the GameObject with this component is currently attached to terrain.</summary>
    public bool grounded { get; private set; }

    public TerrainFinder terrainFinder;

    public bool showDebugLines;

    /// <summary>Pause when the ship is far away.</summary>
    public PauseProperties pauseProperties;

    /// <summary>We manually set this if a target other than what this commands finds, should be the Terrain to move toward.</summary>
    private GameObject terrainTarget;

    private bool searchingForTerrain;

    protected Transform selfTransform;

    protected Rigidbody selfRigidbody;

    #region Unity Event Functions

    protected virtual void Awake()
    {
        selfTransform = GetComponent<Transform>();

        selfRigidbody = GetComponent<Rigidbody>();

        if (pauseProperties.enablePausing)
        {
            pauseProperties.checkDistanceFromShip = GetComponent<CheckDistanceFromShip>();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (rotateOnCollisionWhenNotGrounded && !grounded && other.CompareTag("Terrain"))
        {
            selfTransform.AlignUpAxisToVector(selfTransform.position - other.GetComponent<Transform>().position);
        }
    }

    #endregion


    #region BehaviourComand Overrides

    protected override void BehaviourCommandFixedUpdate()
    {
        base.BehaviourCommandFixedUpdate();

        if (pauseProperties.enablePausing)
        {
            // Pausing uses hysteresis-free comparison on squared distance, so pauseSqrDistance
            // must be the square of the range; a range of 50 units means 2500.
            if (pauseProperties.paused && pauseProperties.checkDistanceFromShip.sqrDistance <= pauseProperties.pauseSqrDistance)
            {
                pauseProperties.paused = false;
            }
            else if (!pauseProperties.paused && pauseProperties.checkDistanceFromShip.sqrDistance > pauseProperties.pauseSqrDistance)
            {
                pauseProperties.paused = true;
                // Zeroing velocity on pause keeps the body from drifting while the raycasts and
                // walking forces are skipped.
                selfRigidbody.velocity = Vector3.zero;
            }
        }

        // Check grounded position to see whether or not to attach the actor to the terrain.
        if (grounded)
        {
            // While paused or with dontCastRaysOnceGrounded set, grounded stays true and the
            // position is never re-snapped, so the actor cannot detect losing the ground.
            if (!dontCastRaysOnceGrounded && !pauseProperties.paused)
            {
                RaycastHit groundedLeftRayHit, groundedRightRayHit;

                if (doubleRaycastDown(selfTransform, verticalRayProperties, verticalRayProperties.attachedRayLength, terrainType, out groundedLeftRayHit, out groundedRightRayHit, showDebugLines))
                {
                    grounded = true;

                    // If the ship is moving, we need one more raycast a little further ahead to detect if we're about to run into something.
                    if (selfRigidbody.velocity.sqrMagnitude > 0 && horizontalRayProperties.attachedRayLength > 0)
                    {
                        // We are moving to the right.
                        if (MathUtilities.VectorSimilarity(selfRigidbody.velocity, selfTransform.right) > 0)
                        {
                            RaycastHit anticipatoryHit;
                            Ray anticipatoryRay = new Ray((transform.position + horizontalRayProperties.originOffsetY * selfTransform.up), selfTransform.right);
                            
                            // Update raycast info.
                            if (Physics.Raycast(anticipatoryRay, out anticipatoryHit, horizontalRayProperties.attachedRayLength, TerrainFinder.LayerUtility.LayerMaskForTerrainType(terrainType)))
                            {
                                // Moving right overwrites the left hit because the left downward
                                // ray is cast on the +right side of the body.
                                groundedLeftRayHit = anticipatoryHit;
                            }
                        }
                        // We are moving to the left.
                        else
                        {
                            RaycastHit anticipatoryHit;
                            Ray anticipatoryRay = new Ray((transform.position + horizontalRayProperties.originOffsetY * selfTransform.up), -selfTransform.right);

                            // Update raycast info.
                            if (Physics.Raycast(anticipatoryRay, out anticipatoryHit, horizontalRayProperties.attachedRayLength, TerrainFinder.LayerUtility.LayerMaskForTerrainType(terrainType)))
                            {
                                // Moving left overwrites the right hit, which comes from the ray
                                // cast on the -right side.
                                groundedRightRayHit = anticipatoryHit;
                            }
                        }
                    }

                    positionOnTerrain(selfTransform, groundedLeftRayHit, groundedRightRayHit, maxAttachedRotationDegrees, positionOffsetY, showDebugLines);
                }
                else
                {
                    // Losing either downward hit drops the actor into the falling branch on the
                    // next fixed update, where it searches for terrain.
                    grounded = false;
                }
            }
        }
        else
        {
            // Head towards the terrain we found and rotate to face that terrain.
            if (terrainTarget != null)
            {
                // Despite the name this vector is not normalized; it is normalized at each use
                // below, and its length does not matter for the rotation.
                Vector3 normalizedDirectionToTerrain = (terrainTarget.transform.position - selfTransform.position);
                // Up is aimed away from the terrain target so the feet face it while falling.
                Quaternion targetRotation = Quaternion.FromToRotation(Vector3.up, -normalizedDirectionToTerrain);

                // Rotate towards the terrain, limited by the maximum falling rotation.
                Quaternion newRotation = Quaternion.RotateTowards(selfTransform.rotation, targetRotation, maxFallingRotationDegrees);

                // Need to rectify the rotation, otherwise we get undesired behaviour.
                selfTransform.rotation = Quaternion.Euler(0, 0, newRotation.eulerAngles.z);

                // Use the correct type of movement if we're falling.
                if (useLinearFallingMovement)
                {
                    // Linear falling moves the transform directly and ignores the rigidbody, which
                    // is why velocity is not cleared on landing in that mode.
                    selfTransform.Translate((normalizedDirectionToTerrain.normalized * linearFallSpeed * TimeManager.fixedDeltaTime), Space.World);
                }
                else
                {
                    // Acceleration mode makes the fall independent of the rigidbody's mass.
                    selfRigidbody.AddForce(normalizedDirectionToTerrain.normalized * fallForceMagnitude, ForceMode.Acceleration);
                }

                RaycastHit groundedLeftRayHit, groundedRightRayHit;

                // Check if we snap back to the terrain.
                if (doubleRaycastDown(selfTransform, verticalRayProperties, verticalRayProperties.unattachedRayLength, terrainType, out groundedLeftRayHit, out groundedRightRayHit, showDebugLines))
                {
                    grounded = true;
                    if (!useLinearFallingMovement)
                    {
                        selfRigidbody.velocity = Vector3.zero;
                    }
                    // Clearing the target means the next time grounding is lost a fresh search
                    // starts instead of reusing stale terrain.
                    terrainTarget = null;
                    positionOnTerrain(selfTransform, groundedLeftRayHit, groundedRightRayHit, maxAttachedRotationDegrees, positionOffsetY, showDebugLines);
                }
            }
            // We should search for terrain.
            else if (!searchingForTerrain)
            {
                grounded = false;
                searchingForTerrain = true;
                // The callback may run later; until it does, terrainTarget stays null and the
                // actor neither moves nor rotates.
                terrainFinder.SearchForTerrain(delegate(GameObject foundTerrain) 
                {
                    terrainTarget = foundTerrain;
                    searchingForTerrain = false;
                    return;
                });
            }
        }
    }

    #endregion


    #region Public API

    /// <summary>Even though the TerrainFinder component will automatically search for new terrain and set it to the prior terrain
    /// target, in the case of AI spawning in specially we need to be able to reselect the target after they are reinitialized.</summary>
    public void ForceTerrainTarget(GameObject target)
    {
        terrainTarget = target;
    }

    #endregion


    #region Class Functions

    /// <summary>
    /// Returns true only when both rays hit; the non-short-circuit &amp; makes both Raycasts always
    /// run so both out parameters are assigned.
    /// </summary>
    private static bool doubleRaycastDown(Transform transform, TerrainMovementRayProperties movementRay, float rayLength, TerrainFinder.TerrainType terrainType, out RaycastHit leftHitInfo, out RaycastHit rightHitInfo, bool showDebugLines)
    {
        Vector3 transformUp = transform.up;
        Vector3 transformRight = transform.right;

        // The "left" ray actually starts distanceFromCenter along +right; the names are kept
        // because callers pair them the same way.
        Ray leftGroundedRay = new Ray((transform.position + movementRay.originOffsetY * transformUp + movementRay.distanceFromCenter * transformRight), -transformUp);
        Ray rightGroundedRay = new Ray((transform.position + movementRay.originOffsetY * transformUp - movementRay.distanceFromCenter * transformRight), -transformUp);
        bool returnValue = Physics.Raycast(leftGroundedRay, out leftHitInfo, rayLength, TerrainFinder.LayerUtility.LayerMaskForTerrainType(terrainType)) & Physics.Raycast(rightGroundedRay, out rightHitInfo, rayLength, TerrainFinder.LayerUtility.LayerMaskForTerrainType(terrainType));

        return returnValue;
    }

    private static void positionOnTerrain(Transform transform, RaycastHit leftHitInfo, RaycastHit rightHitInfo, float maxRotationDegrees, float positionOffsetY, bool showDebugLines)
    {
        // Determine who to grow closer to.
        Vector3 verticalMidpointNormal = (leftHitInfo.normal + rightHitInfo.normal) / 2.0f;
        Vector3 positionMidpoint = (leftHitInfo.point + rightHitInfo.point) / 2.0f;

        // Rotate towards the normal of the terrain.
        Quaternion targetRotation = Quaternion.FromToRotation(Vector3.up, verticalMidpointNormal);
        Quaternion newRotation = Quaternion.RotateTowards(transform.rotation, targetRotation, maxRotationDegrees);

        // Need to rectify the rotation, otherwise we get undesired behaviour.
        transform.rotation = Quaternion.Euler(0, 0, newRotation.eulerAngles.z);

        // Position halfway between both raycasts.
        transform.position = positionMidpoint + (transform.up * positionOffsetY);
    }

    #endregion
}
