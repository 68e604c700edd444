/*
 * Pushes or pulls the ship while its hit sphere stays inside this trigger, with the direction set
 * by repulsorState. The state is shown on a visual whose material is tinted and scrolled. The
 * state setter keeps the visual in step: hidden for None, green for Attractor, red for Repulsor.
 */
using UnityEngine;

public class RepulsorWaveController : MonoBehaviour {

    public enum RepulsorState {
        /// <summary>
        /// The values serve as a sign: 1 aims the impact from the ship toward this object, -1 away
        /// from it, and 0 gives a zero vector.
        /// </summary>
        Attractor = 1, Repulsor = -1, None = 0
    }

    public GameObject visual;

    public RepulsorState repulsorState {
        get {
            return _repulsorState;
        }

        set {
            _repulsorState = value;
            visual.SetActive(_repulsorState != RepulsorState.None);

            if (_repulsorState == RepulsorState.Attractor)
                visual.GetComponent<Renderer>().material.SetColor("_Color", Color.green);
            else if (_repulsorState == RepulsorState.Repulsor)
                visual.GetComponent<Renderer>().material.SetColor("_Color", Color.red);
        }
    }

    private static readonly float RepulsorForce = 5f;

    private RepulsorState _repulsorState;

    private Transform selfTransform;
    private Transform shipTransform;
    private HealthAndDamageNew shipHealthAndDamage;

    // Use this for initialization
    void Awake() {
        repulsorState = RepulsorState.None;
    }

    void Start() {
        selfTransform = transform;
        shipTransform = GameObject.FindWithTag("Ship").transform;
        shipHealthAndDamage = shipTransform.GetComponent<HealthAndDamageNew>();
    }

    // Update is called once per frame
    void Update() {
        // Scaled time drives the scroll, so it stops at time scale 0. Attractor decreases the y
        // offset and every other state increases it.
        float offset = visual.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y + (repulsorState == RepulsorState.Attractor ? -Time.deltaTime : Time.deltaTime);
        visual.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, offset));
    }

    void OnTriggerStay(Collider other) {
        // Impacts are skipped entirely while the time scale is 0.
        if (other.CompareTag("ShipHitSphere") && TimeManager.timeScaleActive) {
            shipHealthAndDamage.Impact(RepulsorForce, (int)repulsorState * (selfTransform.position - shipTransform.position),
                                       false, ForceMode.Acceleration);
        }
    }
}
