/*
 * Bounces a spikeball straight out from the center of the part's parent, with a fixed push plus
 * half of this part's own velocity reflected about that direction.
 */
using UnityEngine;

public class SoccerShieldPartSpikeballBounceAway : CustomSpikeballBounceAway
{
    private SoccerShieldPartController partController;

    private static readonly float BouncePower = 70f;
    
    private void Awake()
    {
        partController = GetComponent<SoccerShieldPartController>();
    }

    public override void BounceAway(GameObject spikeball)
    {
        var spikeballRb = spikeball.GetComponent<Rigidbody>();
        Vector3 fromPartCenterDirection = (spikeball.transform.position - partController.parentTransform.position).normalized;
        Vector3 force = fromPartCenterDirection * BouncePower;
        // The part's velocity is reflected here, not the spikeball's, so a moving part passes its
        // motion on to the ball.
        Vector3 reflectedForce = Vector3.Reflect(GetComponent<Rigidbody>().velocity, -fromPartCenterDirection) * 0.5f;
        // Zeroing the velocity first makes the final velocity exactly reflectedForce plus force.
        spikeballRb.velocity = Vector3.zero;
        spikeballRb.AddForce(reflectedForce + force, ForceMode.VelocityChange);
    }
}
