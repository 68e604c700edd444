/*
 * Runs a planet that spawns health flowers around its rim one frame after Start and registers
 * itself as a camera focus target. Each frame it turns its rim light toward the ship. It
 * subscribes to every flower's death event, and when the last flower dies it turns off the ship
 * orbit and stops the shine particles. Its radius is the sphere collider radius times the x scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealthPlanetController : MonoBehaviour, IRadiusProvider {
    public Rangei numberOfHealthFlowersRange;
    public float healthFlowerYOffset;
    public GameObject rimLight;
    public GameObject orbit;
    public GameObject healthFlowerPrefab;
    public ParticleSystem shineParticles;
    
    private SphereCollider sphereCollider;
    private Transform selfTransform;
    private GameObject ship;
    private List<GameObject> healthFlowers = new List<GameObject>();

    void Awake() {
        sphereCollider = GetComponent<SphereCollider>();
        selfTransform = transform;
    }

    void Start() {
        // Update reads ship.activeSelf, so an object tagged Ship must exist when Start runs.
        ship = GameObject.FindWithTag("Ship");
        GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().RegisterCameraFocusTarget(gameObject);
        StartCoroutine(CoroutineUtilities.WaitForNextFrame(() => {
            spawnHealthFlowers(numberOfHealthFlowersRange.RandomValueInclusiveExclusive());
        }));
    }

    void Update() {
        if (ship.activeSelf) {
            Vector3 planetNormal = rimLight.transform.up;
            Vector3 cross = Vector3.Cross(Vector3.forward, planetNormal);
            Vector3 shipVector = ship.transform.position - transform.position;
            // Vector3.Angle is unsigned. The sign comes from the side of the cross vector the ship
            // lies on, giving a signed angle about Z.
            float angle = Vector3.Angle(shipVector, planetNormal);
            float sign = Vector3.Dot(shipVector, cross) > 0f ? 1f : -1f;
            float finalAngle = sign * angle;
            // Rotate is relative, so adding the signed angle between the light's current up and
            // the ship direction turns the light to face the ship.
            rimLight.transform.Rotate(0f, 0f, finalAngle);
        }
    }

    private void spawnHealthFlowers(int numberOfHealthFlowers) {
        for (int i = 0; i < numberOfHealthFlowers; i++) {
            // T is the fraction of the way around the circle. With 4 flowers, T is 0, 0.25, 0.5
            // and 0.75, placing flowers at top, right, bottom and left, because sin gives x and
            // cos gives y.
            float T = (float)i / (float)numberOfHealthFlowers;
            Vector3 spawnPosition = selfTransform.position + radius * new Vector3(Mathf.Sin(2 * Mathf.PI * T),
                                                                                  Mathf.Cos(2 * Mathf.PI * T));
            // A Z rotation of -T*360 tilts each flower so its up axis points away from the planet
            // centre.
            GameObject newHealthFlower = Instantiate(healthFlowerPrefab, spawnPosition, Quaternion.Euler(0, 0, -T * 360)) as GameObject;
            // The offset follows the flower's own up axis, so it pushes the flower outward from
            // the surface.
            newHealthFlower.transform.Translate(newHealthFlower.transform.up * healthFlowerYOffset, Space.World);
            newHealthFlower.GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
            
            healthFlowers.Add(newHealthFlower);
        }
    }

    private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
        // Unsubscribing stops this planet from being notified again by a flower it no longer
        // tracks.
        sender.GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
        healthFlowers.Remove(sender);
        if (healthFlowers.Count == 0) {
            orbit.GetComponent<PlanetShipOrbit>().TurnOffOrbit();
            if (shineParticles != null) {
                shineParticles.Stop();
            }
        }
    }

    public float radius {
        // Only the x scale is used, so the result is correct only while the planet is scaled
        // uniformly.
        get { return sphereCollider.radius * selfTransform.localScale.x; }
    }
}
