/*
 * Flips the linked repulsor wave between attracting and repelling whenever this object takes
 * damage from something tagged Bullet. After each flip, a one-second CoroutineTimer blocks further
 * flips, so several bullet hits inside that window count once. The damage handler is subscribed in
 * OnEnable and removed in OnDisable.
 */
using UnityEngine;

public class RepulsorController : MonoBehaviour {

    public GameObject repulsorWave;

    private static readonly float InvincibilityDuration = 1f;

    private RepulsorWaveController waveController;
    private bool canReversePolarity = true;

    void Awake() {
        waveController = repulsorWave.GetComponent<RepulsorWaveController>();
    }

    void OnEnable() {
        this.GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
    }

    void OnDisable() {
        this.GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
    }

    private void reversePolarity() {
        if (!canReversePolarity)
            return;

        // From None there is no polarity to invert, so a coin flip picks Attractor or Repulsor.
        if (waveController.repulsorState == RepulsorWaveController.RepulsorState.Attractor)
            waveController.repulsorState = RepulsorWaveController.RepulsorState.Repulsor;
        else if (waveController.repulsorState == RepulsorWaveController.RepulsorState.Repulsor)
            waveController.repulsorState = RepulsorWaveController.RepulsorState.Attractor;
        else
            waveController.repulsorState = MathUtilities.DecideFromProbability(0.5f) ? RepulsorWaveController.RepulsorState.Attractor : RepulsorWaveController.RepulsorState.Repulsor;

        canReversePolarity = false;
        // canReversePolarity comes back only when this timer, run on this gameObject, fires.
        var timer = new CoroutineTimer(InvincibilityDuration);
        timer.Start(gameObject, () => {
            canReversePolarity = true;
        });
    }

    private void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
        if (eventArgs.other.CompareTag("Bullet"))
            reversePolarity();
    }
}
