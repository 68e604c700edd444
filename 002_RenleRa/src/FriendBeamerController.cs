/*
 * Grows a beam from this object toward an assigned target. Each LateUpdate, a timer advanced by
 * the sibling TimeScaleIndependentUpdate's deltaTime sets the growth factor that aimBeam uses to
 * turn and stretch the beam.
 */
using UnityEngine;

public class FriendBeamerController : MonoBehaviour
{
    public GameObject beam;
    public float minBeamWidth;
    public float maxBeamWidth;

    public float beamGrowthDuration;
    private float beamGrowthTimer;

    private TimeScaleIndependentUpdate independentUpdate;

    private void Start()
	{
        independentUpdate = this.GetComponent<TimeScaleIndependentUpdate>();
	}

	private void LateUpdate()
	{
        // Keeps the beamer at identity world rotation whatever its parent does.
        this.transform.rotation = Quaternion.identity;

        if (this.beam.activeSelf && this.target != null)
        {
            // The timer only rises and is clamped once it overshoots; SmoothStep clamps the
            // factor, so an overshoot frame still gives full length.
            if (beamGrowthTimer < beamGrowthDuration)
            {
                this.beamGrowthTimer += this.independentUpdate.deltaTime;
            }
            else if (this.beamGrowthTimer > this.beamGrowthDuration)
            {
                this.beamGrowthTimer = this.beamGrowthDuration;
            }

            aimBeam(this.target, this.beamGrowthTimer / this.beamGrowthDuration);
        }
	}

    private void aimBeam(GameObject target, float lengthFactor)
    {
        Vector3 relativePosition = new Vector3(target.transform.position.x, target.transform.position.y, this.beam.transform.position.z) - this.beam.transform.position;
        this.beam.transform.Rotate(Quaternion.FromToRotation(this.beam.transform.up, relativePosition).eulerAngles);

        float originalBeamLength = relativePosition.magnitude;
        // With factor 0.5 both SmoothSteps give half, so the beam reaches half the distance.
        float beamLength = Mathf.SmoothStep(0, originalBeamLength, Mathf.SmoothStep(0, 1, lengthFactor));

        // Don't change the beam length if the game is paused
        if (!GameStateManager.SharedInstance.isPaused)
        {
            this.beam.transform.localScale = new Vector3(Random.Range(this.minBeamWidth, this.maxBeamWidth), beamLength, 1f);
        }
    }

    public GameObject target { get; set; }

}
