/*
 * Shakes a chosen object when this enemy is damaged. Each hit picks a random spin angle and a push
 * direction away from the ship, and the effect fades linearly to zero over shakeDuration. Update
 * counts the timer down, and LateUpdate applies rotation and offset scaled by the remaining
 * fraction, only while the time scale is active.
 */
using UnityEngine;

public class EnemyPainBoneShaker : MonoBehaviour {
	public float rotationAmount;
	public float translationAmount;
	public float shakeDuration;
	public GameObject shakeObject;

	private float currentRotation;
	private float currentShakeAmount;
	private float shakeTimer;
    private Vector3 impactVector;

    private GameObject ship;
    private HealthAndDamageNew healthAndDamage;

	void Start() {
		ship = GameObject.FindWithTag("Ship");

        healthAndDamage = GetComponent<HealthAndDamageNew>();
        healthAndDamage.DamageEvent += damageEventHandler;
    }

	void Update () {
		if(shakeTimer > 0.0f) {
			shakeTimer -= Time.deltaTime;
			// Example: duration 0.5 with 0.25 left gives 0.5.
			currentShakeAmount = shakeTimer / shakeDuration;
			if(shakeTimer < 0.0f) {
				shakeTimer = 0.0f;
				currentShakeAmount = 0.0f;
			}
		}
	}

	void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
		currentRotation = UnityEngine.Random.Range(-rotationAmount, rotationAmount);
        if (ship == null) ship = GameObject.FindWithTag("Ship");
        // Without a ship the push is zero and only rotation remains.
        impactVector = ship != null ? (transform.position - ship.transform.position).normalized : Vector3.zero;
		currentShakeAmount = 1.0f;
		shakeTimer = shakeDuration;
	}

	void LateUpdate () {
		// LateUpdate runs after animation has posed the object this frame.
		if(TimeManager.timeScaleActive) {
			if (currentShakeAmount > 0.0f) {
				shakeObject.transform.Rotate(new Vector3(0.0f, 0.0f, currentRotation * currentShakeAmount));
				shakeObject.transform.position += impactVector * translationAmount * currentShakeAmount;
			}
		}
	}
}
