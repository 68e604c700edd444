/*
 * Drives a wind particle system and its audio from a 0–1 ramp value that other code sets. While
 * the particles play, each frame derives their speed, lifetime, emission rate and the sound volume
 * from particleRamp. Play and Stop start and stop particles and sound together, and Stop also
 * zeroes the ramp.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleTrails : MonoBehaviour {

    public float particleRamp {
        get; set;
    }
	public float minSpeed = 50, maxSpeed = 90, distanceTraveled = 100;

	public float maxNumberOfParticles = 100;

    private float initialVolume;

    public bool isPlaying {
        get {
            return windParticleSystem.isPlaying;
        }
    }

    public bool isStopped {
        get {
            return windParticleSystem.isStopped;
        }
    }
    private ParticleSystem windParticleSystem;
    private AudioSource audioSource;

    // Use this for initialization
    void Awake() {
        windParticleSystem = GetComponent<ParticleSystem>();
        audioSource = GetComponent<AudioSource>();
        // The authored volume becomes the top of the volume range, and the sound starts muted
        // until Update scales it by the ramp.
        initialVolume = audioSource.volume;
        audioSource.volume = 0f;
    }
	
	// Update is called once per frame
	void Update () {
        if (windParticleSystem.isPlaying) {
            // A ramp of 0.3 with maxSpeed 90 gives 27, which is raised to minSpeed 50. The
            // lifetime is then 100 / 50 = 2 s and the emission rate is 30.
            float speed = particleRamp * maxSpeed;
            speed = Mathf.Max(speed, minSpeed);
            windParticleSystem.startSpeed = speed;
            windParticleSystem.startLifetime = distanceTraveled / (float)speed;
            windParticleSystem.emissionRate = particleRamp * maxNumberOfParticles;
            audioSource.volume = MathUtilities.RescaleToRange(0, 1.0f, 0f, initialVolume, particleRamp);
        }
	}

    public void Play() {
        windParticleSystem.Play();
        audioSource.Play();
    }

    public void Stop() {
        particleRamp = 0f;
        windParticleSystem.Stop();
        audioSource.Stop();
    }
}
