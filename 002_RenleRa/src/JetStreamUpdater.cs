/*
 * Sets each jet stream's particle emission rate from the object's velocity every frame. Start
 * caches each stream's controller and particle system at matching indices, Update reads those
 * arrays, and DestroyJetStreams, called by HealthAndDamageNew on death, stops each stream, hands
 * it to FolderManager and starts its timed destruction.
 */
using UnityEngine;

public class JetStreamUpdater : MonoBehaviour {
	public GameObject[] jetStreams;

	private Transform selfTransform;
	private Rigidbody selfRigidbody;

	// Actually saves a fair amount over GetComponent calls.
	private JetStreamController[] jetStreamControllers;
	private ParticleSystem[] particleSystems;

	void Start() {
		selfTransform = transform;
		selfRigidbody = GetComponent<Rigidbody>();

		jetStreamControllers = new JetStreamController[jetStreams.Length];
		particleSystems = new ParticleSystem[jetStreams.Length];
		for (int i = 0; i < jetStreams.Length; i++) {
			var jetStream = jetStreams[i];
			jetStreamControllers[i] = jetStream.GetComponent<JetStreamController>();
			particleSystems[i] = jetStream.GetComponent<ParticleSystem>();
		}
	}

	void Update() {
		// Velocity in local space, so the watched axis follows the object's orientation.
		var velocity = selfTransform.InverseTransformDirection(selfRigidbody.velocity);
		for (int i = 0; i < jetStreams.Length; i++) {
			var jetStreamController = jetStreamControllers[i];
			var system = particleSystems[i];
			float property = 0f;
			if (jetStreamController.watchAxis == Axis.X) {
				property = velocity.x;
			} else if (jetStreamController.watchAxis == Axis.Y) {
				property = velocity.y;
			} else if (jetStreamController.watchAxis == Axis.Z) {
				property = velocity.z;
			}

			// Without this flag, motion backward along the axis gives a negative value that clamps
			// to minEmissionRate.
			if (jetStreamController.negativeVelocityEmission) {
				property = Mathf.Abs(property);
			}

			// With multiplier 3 and max 15, a velocity of 4 gives rate 12, while 6 gives 18,
			// clamped to 15.
			system.emissionRate = Mathf.Clamp(property * jetStreamController.emissionRateVelocityMultiplier, jetStreamController.minEmissionRate, jetStreamController.maxEmissionRate);
		}
	}

	public void DestroyJetStreams() {
		for (int i = 0; i < jetStreams.Length; i++) {
			var jetStreamController = jetStreamControllers[i];
			var system = particleSystems[i];

			system.Stop();
			FolderManager.SharedInstance.PutInFolder(system.transform, Folder.Misc);
			jetStreamController.StartDestoryTimer();
		}
	}
}
