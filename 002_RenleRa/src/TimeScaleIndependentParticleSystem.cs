/*
 * Advances a particle system manually with Simulate, using the base class's pausable unscaled
 * deltaTime, and optionally only while ScreenVisibility reports it visible. With throttleUpdate
 * set, it simulates one simulationDeltaTime step per updateInterval instead of every frame, and
 * may override the start speed.
 */
using UnityEngine;

public class TimeScaleIndependentParticleSystem : TimeScaleIndependentUpdate {
    [System.Serializable]
    public class UpdateProperties {
        public bool throttleUpdate;
        public float updateInterval;
        public float simulationDeltaTime;
        public bool adjustSpeed;
        public float adjustedSpeed;
    }

    public bool onlyUpdateWhileOnscreen; //!< If this is true, the particle system only updates when it is within the game screen
    public UpdateProperties updateProperties;

    private static readonly float MaximumDeltaTime = 0.05f;

    private float timeSinceLastUpdate;
    private ParticleSystem selfParticleSystem;
    private ScreenVisibility screenVisibility;

    protected override void Awake () {
        base.Awake();
        selfParticleSystem = GetComponent<ParticleSystem>();
        screenVisibility = GetComponent<ScreenVisibility>();
    }

    // Use this for initialization
    void Start () {
        if (updateProperties.throttleUpdate) {
            // A random starting phase spreads the steps of separate instances over different
            // frames.
            timeSinceLastUpdate = Random.Range(0, updateProperties.updateInterval);

            if (updateProperties.adjustSpeed)
                selfParticleSystem.startSpeed = updateProperties.adjustedSpeed;
        }
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();

        // While offscreen, no time accumulates and nothing is simulated.
        if (!onlyUpdateWhileOnscreen || (onlyUpdateWhileOnscreen && screenVisibility.visible)) {
            if (updateProperties.throttleUpdate)
                timeSinceLastUpdate += deltaTime;

            if (canUpdate()) {
                // Each step is capped at 0.05 s. An interval of 0.2 with simulationDeltaTime 0.1
                // advances 0.05 every 0.2 s; unthrottled at 10 fps, a 0.1 frame also becomes 0.05.
                float deltaTime = Mathf.Min(updateProperties.throttleUpdate
                                                ? updateProperties.simulationDeltaTime
                                                : this.deltaTime, MaximumDeltaTime);
                selfParticleSystem.Simulate(deltaTime, true, false);
                timeSinceLastUpdate = 0;
            }
        }
    }

    private bool canUpdate() {
        if (!updateProperties.throttleUpdate)
            return true;
        else
            return timeSinceLastUpdate >= updateProperties.updateInterval;
    }
}
