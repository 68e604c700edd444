/*
 * Spins about local z by rotationSpeed degrees per unscaled second, even at time scale 0.
 */
using UnityEngine;

public class TimeScaleIndependentRotateZ : MonoBehaviour {

    public float rotationSpeed;

    void Update() {
        this.transform.Rotate(new Vector3(0, 0, rotationSpeed * Time.unscaledDeltaTime));
    }

}
