/*
 * Both draws and drives the ship's orbit around the planet that is this object's parent. Update
 * sets radius to the distance between the ship and planet centres and derives a strength from the
 * surface-to-surface gap. It then redraws and rotates the ring while strength is positive and sets
 * the line's alpha to that strength. FixedUpdate uses the same strength to push the ship along its
 * direction of travel and to pull it inward once it drifts past the optimal gap. The base alpha
 * fade in Update is replaced entirely, since base.Update is not called.
 */
using UnityEngine;

public class PlanetShipOrbit : OrbitRenderer {
    private static readonly float ShipRadius = 13.0f;

    public float gravityConstant = 5.0f;
    public float maxOrbitRadius = 50.0f;
    public float optimalOrbitRadius = 48.0f;
    public float optimalOrbitGravityConstant = 3.0f;

    private float shipDistanceToPlanet, strength;
    private Vector3 shipToPlanetVector;
    private IRadiusProvider radiusProvider;

    private Transform parentTransform;
    private Rigidbody shipRigidbody;
    private ShipController shipController;

    protected override void Start() {
        base.Start();
        // The parent must provide an IRadiusProvider and is treated as the planet being orbited.
        parentTransform = base.transform.parent;
        radiusProvider = parentTransform.GetInterface<IRadiusProvider>();
        shipRigidbody = ship.GetComponent<Rigidbody>();
        shipController = ship.GetComponent<ShipController>();
        // ensures scale stays the same as parent
        float localScale = 1.0f / parentTransform.localScale.x;
        selfTransform.localScale = new Vector3(localScale, localScale, localScale);
    }
	
    protected override void Update() {
        shipToPlanetVector = parentTransform.position - shipTransform.position;
        // magnitude = distance between ship and planet
        radius = shipToPlanetVector.magnitude;
        // Subtracting both radii gives the gap between the ship's edge and the planet's surface
        // rather than the distance between centres.
        shipDistanceToPlanet = radius - (shipController.radius + radiusProvider.radius);
        if (shipDistanceToPlanet < maxOrbitRadius) {
            strength = MathUtilities.RescaleToRange(maxOrbitRadius, 0.0f, 1.0f, 10.0f, shipDistanceToPlanet, true);
            // Log10 maps values from 1 to 10 onto 0 to 1, so an input of 10 gives full strength 1
            // and an input of 1 gives 0.
            strength = Mathf.Log10(strength);
        } else {
            strength = 0.0f;
        }
        // Redrawing happens only while the ship is within range; otherwise strength 0 makes the
        // ring invisible through the alpha below.
        if (strength > 0.0f) {
            CreateOrbit();
            // rotate the orbit (so we can stay the same angle relative to the planet normal)
            Vector3 planetNormal = -parentTransform.up;
            Vector3 cross = Vector3.Cross(Vector3.forward, planetNormal);
            float angle = Vector3.Angle(-shipToPlanetVector, planetNormal);
            float sign = Vector3.Dot(-shipToPlanetVector, cross) > 0.0f ? 1.0f : -1.0f;
            float finalAngle = sign * angle;
            // rotate the object
            selfTransform.rotation = Quaternion.Euler(new Vector3(0, 0, finalAngle));
        }
        Color c = lineRendererMaterial.GetColor("_Color");
        // The colour is written only when the alpha changes, which avoids setting the material
        // every frame.
        if (c.a != strength) {
            c = new Color(c.r, c.g, c.b, strength);
            lineRendererMaterial.SetColor("_Color", c);
        }
    }

    private void FixedUpdate() {
        if (strength > 0) {
            Vector3 gravityVector = Vector3.zero;

            // The vector perpendicular to the ship-to-planet direction in the XY plane is the
            // orbit tangent, scaled by the gravity constant and the strength.
            gravityVector = MathUtilities.PerpendicularVectorXY(shipToPlanetVector).normalized * gravityConstant * strength;
            
            // if the dot product is negative, then we are going in the wrong direction, so flip the gravity
            gravityVector = Vector3.Dot(shipRigidbody.velocity, gravityVector) < 0.0f ? -gravityVector : gravityVector;
            // Beyond the optimal gap, a fixed pull toward the planet centre is added, drawing the
            // ship back toward that gap.
            if (shipDistanceToPlanet > optimalOrbitRadius) {
                gravityVector += shipToPlanetVector.normalized * optimalOrbitGravityConstant;
            }
            shipRigidbody.AddForce(gravityVector, ForceMode.Acceleration);
        }
    }

    void OnDrawGizmosSelected() {
        Transform t = GetComponent<Transform>();
        Gizmos.color = Color.gray;
        // These gizmos use the fixed ShipRadius of 13 instead of the live ship radius, so they
        // approximate the runtime range limits.
        Gizmos.DrawWireSphere(t.position, maxOrbitRadius + t.parent.GetComponent<SphereCollider>().radius * t.parent.localScale.x + ShipRadius);
        Gizmos.color = Color.black;
        Gizmos.DrawWireSphere(t.position, optimalOrbitRadius + t.parent.GetComponent<SphereCollider>().radius * t.parent.localScale.x + ShipRadius);
    }
}
