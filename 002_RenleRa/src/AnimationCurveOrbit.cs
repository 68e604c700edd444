/*
 * Applies a planet's orbital pull to the ship and draws its orbit line. Each frame Update measures
 * the gap between the ship's and planet's surfaces, turns it into a tangential strength and a
 * radial strength, fades the line by the tangential strength and turns the line toward the ship.
 * FixedUpdate then reads those cached values to push the ship along and into the orbit. Trigger
 * callbacks decide whether the ship is in range, and ToggleGravity lets an owner switch the pull
 * off; both must allow it for any force to apply.
 */
using UnityEngine;

public class AnimationCurveOrbit : OrbitRenderer
{
    /// <summary>
    /// Raised when the ship leaves the trigger while gravity is not switched off from outside, and
    /// only if the tangential strength rose above zero during that visit.
    /// </summary>
    public event System.Action OrbitEscapedWhileNotExternallyDisabledEvent;

    public float angularGravityConstant;
    public float optimalOrbitRadius;
    public float linearGravityConstant;
    public AnimationCurve gravityMagnitudeCurve;

    private float shipDistanceToPlanet;
    private float strength;
    private float linearStrength;
    private Vector3 shipToPlanetVector;
    private bool shipWithinRange;
    private bool externallyDisabled;
    /// <summary>
    /// Reset on each trigger entry, so the escape event needs a pull felt during the current visit,
    /// not an earlier one.
    /// </summary>
    private bool strengthHasBeenNonZero;
    private IRadiusProvider radiusProvider;
    private SphereCollider sphereCollider;
    private Transform parentTransform;
    private Rigidbody shipRigidbody;
    private ShipController shipController;

    /// <summary>
    /// The collider's world-space extents are already half its width, so halving again gives a
    /// quarter of the trigger's world diameter.
    /// </summary>
    private float maxOrbitRadius
    {
        get
        {
            return sphereCollider.bounds.extents.x / 2f;
        }
    }

    public bool gravityEnabled
    {
        get
        {
            return shipWithinRange && !externallyDisabled;
        }
    }

    private void Awake()
    {
        sphereCollider = GetComponent<SphereCollider>();
    }

    protected override void Start()
    {
        base.Start();

        parentTransform = transform.parent;
        radiusProvider = parentTransform.GetInterface<IRadiusProvider>();
        shipRigidbody = ship.GetComponent<Rigidbody>();
        shipController = ship.GetComponent<ShipController>();

        // Cancels the parent's scale so this child keeps unit world scale; a parent x scale of 4
        // gives 0.25 here.
        float scale = 1f / parentTransform.localScale.x;
        selfTransform.localScale = new Vector3(scale, scale, scale);
    }

    protected override void Update()
    {
        // Cached for FixedUpdate, which reuses whichever value the latest Update left.
        shipToPlanetVector = parentTransform.position - shipTransform.position;
        radius = shipToPlanetVector.magnitude;

        // Subtracting both radii gives the surface-to-surface gap rather than the distance between
        // centres.
        shipDistanceToPlanet = radius - (shipController.radius + radiusProvider.radius);
		if (shipDistanceToPlanet < maxOrbitRadius)
        {
            if (shipDistanceToPlanet > optimalOrbitRadius)
            {
                linearStrength = gravityMagnitudeCurve.EvaluateNormalized(MathUtilities.RescaleToRange(optimalOrbitRadius, maxOrbitRadius, 0f, 1f, shipDistanceToPlanet));
            }
            else
            {
                linearStrength = 0f;
            }
            // Maps the gap from the range max..0 into 1..10 before taking log10, so the ship at
            // the outer edge gets log10(1) = 0 and touching the surface gets log10(10) = 1.
            strength = Mathf.Log10(MathUtilities.RescaleToRange(maxOrbitRadius, 0f, 1f, 10f, shipDistanceToPlanet));
            if (strength > 0f)
            {
                strengthHasBeenNonZero = true;
            }
        }
        else
        {
            linearStrength = 0f;
            strength = 0f;
        }

        if (gravityEnabled)
        {
            lineRenderer.enabled = true;
            CreateOrbit();
            Color color = lineRenderer.GetComponent<Renderer>().material.GetColor("_Color");
            color = new Color(color.r, color.g, color.b, strength);
            lineRenderer.GetComponent<Renderer>().material.SetColor("_Color", color);

            // Picks the sign of the angle from the side of the planet the ship is on, so the z
            // rotation reaches the ship both clockwise and anticlockwise.
            Vector3 polarizedUp = -parentTransform.up;
            Vector3 cross = Vector3.Cross(Vector3.forward, polarizedUp);
            float angle = Vector3.Angle(-shipToPlanetVector, polarizedUp);
            float orientation = Vector3.Dot(-shipToPlanetVector, cross) > 0 ? 1 : -1;
            float angularDisplacement = orientation * angle;
            selfTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angularDisplacement));
        }
        else
        {
            lineRenderer.enabled = false;
        }
    }

    private void FixedUpdate()
    {
        if (gravityEnabled)
        {
            Vector3 pullForceTangent = MathUtilities.PerpendicularVectorXY(shipToPlanetVector).normalized * angularGravityConstant * strength;
            // Flips the tangent to match the ship's motion, so the pull speeds it along whichever
            // way it already circles.
            pullForceTangent = Vector3.Dot(shipRigidbody.velocity, pullForceTangent) < 0 ? -pullForceTangent : pullForceTangent;
            if (shipDistanceToPlanet > optimalOrbitRadius)
            {
                Vector3 linearGravityForce = shipToPlanetVector.normalized * linearGravityConstant * linearStrength;
                pullForceTangent += linearGravityForce;
            }
            // Acceleration mode ignores the ship's mass.
            shipRigidbody.AddForce(pullForceTangent, ForceMode.Acceleration);
		}
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ShipHitSphere"))
        {
            shipWithinRange = true;
            strengthHasBeenNonZero = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("ShipHitSphere"))
        {
            shipWithinRange = false;
            if (!externallyDisabled && strengthHasBeenNonZero && OrbitEscapedWhileNotExternallyDisabledEvent != null)
            {
                OrbitEscapedWhileNotExternallyDisabledEvent();
            }
        }
    }

    public void ToggleGravity(bool enabled)
    {
        externallyDisabled = !enabled;
    }
}
