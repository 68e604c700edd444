/*
 * Shows wave progress as a bar that fills one segment per wave. It is driven by the encounter's
 * wave-will-spawn event and by a timer that advances the bar toward the next wave boundary.
 */
using UnityEngine;

public class WaveProgressBarController : MonoBehaviour {

    // Properties
    public WaveEncounterController waveEncounterController { get; set; }

    // References
    public Transform progressGraphicTransform;
    public Transform progressPointTransform;
    public Transform shipGraphicTransform;
    public TextMesh nameText;

    // State
    private int totalWaves;
    private int currentWave;

    private float progress;
    private float progressTimer;
    private float timeBetweenWaves;

    private void OnEnable() {
        // waveEncounterController must be assigned before this component is enabled, since the
        // subscription happens here.
        waveEncounterController.WaveWillSpawnEvent += waveWillSpawnEventHandler;
    }

    private void OnDisable() {
        waveEncounterController.WaveWillSpawnEvent -= waveWillSpawnEventHandler;
    }

    private void Update() {
        // Nothing updates until StartWaveProgressBar has supplied a positive wave count and
        // interval.
        if (timeBetweenWaves > 0 && totalWaves > 0) {
            // Progress to timer
            if (progressTimer < timeBetweenWaves) {
                progressTimer += Time.deltaTime;
            }

            // Ship graphic
            shipGraphicTransform.position = progressPointTransform.position;

            // Bar progress
            progress = Mathf.Lerp(Mathf.Min(progress, currentWave), currentWave + 1, progressTimer / timeBetweenWaves); // Use min with progress and currentWave to ensure progress never decreases
            // progress moves from currentWave toward currentWave+1 as the timer runs; for example,
            // 5 waves, wave index 1 and the timer halfway give 1.5 and a bar scale of 0.3.
            progressGraphicTransform.localScale = new Vector3(progress / totalWaves, 1, 1);
        }
    }
    
    public void StartWaveProgressBar(int numberOfWaves, float timeBetweenWaves) {
        gameObject.SetActive(true);

        GetComponent<Renderer>().enabled = true;

        totalWaves = numberOfWaves;
        this.timeBetweenWaves = timeBetweenWaves;

        nameText.text = string.Format(Localizer.SharedInstance.GetStringValue("HUD.WaveProgress.FormattedProgress"), currentWave + 1, totalWaves);
    }

    private void waveWillSpawnEventHandler(int waveIndex, int totalNumberOfWaves) {
        currentWave = waveIndex;
        // Resetting the timer makes the bar start filling the new wave's segment.
        progressTimer = 0;

        nameText.text = string.Format(Localizer.SharedInstance.GetStringValue("HUD.WaveProgress.FormattedProgress"), currentWave + 1, totalWaves);
    }
}
