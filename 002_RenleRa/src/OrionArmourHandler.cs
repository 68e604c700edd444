/*
 * Runs Orion's armour cycle. A collider carrying ElementalFire strips the armour, which swaps in
 * the vulnerable material, plays effects, clears invincibility and reflection, and raises
 * OrionBecameVulnerableEvent. A timer then starts becomeInvulnerable, which plays regeneration
 * particles and a rising-pitch sound before restoring the armoured material, invincibility and
 * reflection and raising OrionBecameInvulnerableEvent. Orion starts vulnerable with a shorter
 * first cycle. The coroutine wrappers are kept so that a new armour loss or CancelInvulnerability
 * can abort a regeneration in progress.
 */
using UnityEngine;
using System.Collections;

public class OrionArmourHandler : MonoBehaviour {
	
	public Material vulnerableMat;
	public ParticleSystem[] vulnerableParticles;
	public ParticleSystem[] regenerateArmourParticles;
	public ParticleSystem[] armourSparkleParticles;
	public ParticleSystem armourPoofParticles;
	public AudioSource audioLoseArmour;
	public AudioSource audioBecomeArmoured;
	public AudioSource audioAttractArmour;
	
	public bool vulnerable { get; private set; }
	
	public event System.Action OrionBecameVulnerableEvent;
	
	public event System.Action OrionBecameInvulnerableEvent;
	
	private Vector2 currentMaterialOffset;
	private CoroutineTimer vulnerabilityTimer;
	private CoroutineWrapper invulnerabilityCoroutine;
	private CoroutineWrapper audioCoroutine;
	
	private Animator selfAnimator;
	private Renderer selfRenderer;
	private Material armouredMat;
	private HealthAndDamageNew healthAndDamage;
	private OrionAttackerController attackerController;
	
	private static readonly string LoseArmourAnimation = "LosingArmour";
	private static readonly float TotalVulernabilityDuration = 10f;
	private static readonly float RegenerateArmourParticlesDuration = 4f;
	private static readonly float InitialVulnerabilityDuration = 4.3f;
	private static readonly float InitialVulnerabilityParticlesDelay = 2.7f;
	
	private static readonly Rangef AudioPitchRange = new Rangef(0.2f, 1f);
	
	void Awake() {
		selfAnimator = GetComponent<Animator>();
		selfRenderer = GetComponent<Renderer>();
		armouredMat = selfRenderer.material;
		healthAndDamage = GetComponent<HealthAndDamageNew>();
		attackerController = GetComponent<OrionAttackerController>();
	}
	
	void Start() {
		becomeVulnerable(false);
		
		stopParticleSystems(vulnerableParticles, true);
		stopParticleSystems(regenerateArmourParticles, true);
		
		// The timer was still null during the becomeVulnerable call above, so it is created here.
		// After 2.7 s it fires initialVulnerabilityTimerFired, which regenerates over a further
		// 1.6 s, so the opening vulnerability lasts 4.3 s.
		vulnerabilityTimer = new CoroutineTimer(InitialVulnerabilityParticlesDelay);
		vulnerabilityTimer.Start(this.gameObject, initialVulnerabilityTimerFired);
	}
	
	void OnTriggerEnter(Collider other) {
		// Only a hit while armoured counts. The bullet is destroyed, and the switch to vulnerable
		// is deferred to the next frame.
		if(other.GetComponent<ElementalFire>() != null && !vulnerable) {
			other.GetComponent<BulletController>().DestroyBullet();
			StartCoroutine(CoroutineUtilities.WaitForNextFrame(() => {
				becomeVulnerable(true);
			}));
		}
	}
	
	void becomeVulnerable(bool cancelAnimations) {
		// This early return also covers two fire hits in one frame, since both deferred calls were
		// queued after passing the vulnerable check.
		if(vulnerable) { return; }
		
		attackerController.CancelRunningAttackSequences();
		
		if(cancelAnimations) {
			selfAnimator.SetTrigger("GoToNeutral");
		}
		
		// A regeneration already under way is aborted so that it cannot restore the armour during
		// this new vulnerable period.
		if(invulnerabilityCoroutine != null) {
			invulnerabilityCoroutine.Cancel();
			invulnerabilityCoroutine = null;
		}
		
		if(vulnerabilityTimer != null && vulnerabilityTimer.Running) {
			vulnerabilityTimer.Stop();
		}
		
		audioLoseArmour.Play();
		// The current texture offset is carried over to the new material so the texture stays
		// aligned across the swap.
		currentMaterialOffset = selfRenderer.material.GetTextureOffset("_MainTex");
		selfRenderer.material = vulnerableMat;
		selfRenderer.material.SetTextureOffset("_MainTex", currentMaterialOffset);
		
		playParticleSystems(vulnerableParticles);
		stopParticleSystems(armourSparkleParticles, false);
		stopParticleSystems(regenerateArmourParticles, true);
		armourPoofParticles.Play();
		
		healthAndDamage.isInvincible = false;
		healthAndDamage.reflectionProperties.reflector = false;
		
		vulnerable = true;
		
		if(OrionBecameVulnerableEvent != null) {
			OrionBecameVulnerableEvent();
		}
		
		GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Medium);
		selfAnimator.SetTrigger(LoseArmourAnimation);
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		
		// Later armour losses wait the timer's reassigned 6 s and then regenerate for 4 s, giving
		// 10 s in total.
		if(vulnerabilityTimer != null) {
			vulnerabilityTimer.Start(this.gameObject, vulnerabilityTimerFired);
		}
	}
	
	IEnumerator becomeInvulnerable(float regenerateArmourDuration) {
		playParticleSystems(regenerateArmourParticles);
		audioCoroutine = this.StartCoroutineWrapper(audioPitchUp(regenerateArmourDuration));
		yield return new WaitForSeconds(regenerateArmourDuration);
		audioBecomeArmoured.Play();
		currentMaterialOffset = selfRenderer.material.GetTextureOffset("_MainTex");
		selfRenderer.material = armouredMat;
		selfRenderer.material.SetTextureOffset("_MainTex", currentMaterialOffset);
		
		// The same trigger plays both when losing and when regaining armour.
		selfAnimator.SetTrigger(LoseArmourAnimation);
		
		armourPoofParticles.Play();
		stopParticleSystems(regenerateArmourParticles, true);
		playParticleSystems(armourSparkleParticles);
		
		healthAndDamage.isInvincible = true;
		healthAndDamage.reflectionProperties.reflector = true;
		
		vulnerable = false;
		
		if(OrionBecameInvulnerableEvent != null) {
			OrionBecameInvulnerableEvent();
		}
		
		audioCoroutine = null;
		invulnerabilityCoroutine = null;
	}
	
	/// <summary>
	/// Stops any pending or running regeneration, with its sound and particles, but leaves the
	/// vulnerable flag and the material as they are.
	/// </summary>
	public void CancelInvulnerability() {
		if(vulnerabilityTimer.Running) {
			vulnerabilityTimer.Stop();
		}
		
		if(audioCoroutine != null) {
			audioCoroutine.Cancel();
			audioCoroutine = null;
		}
	
		if(invulnerabilityCoroutine != null) {
			invulnerabilityCoroutine.Cancel();
			invulnerabilityCoroutine = null;
		}
		
		stopParticleSystems(regenerateArmourParticles, true);
		
		audioAttractArmour.Stop();
	}
	
	IEnumerator audioPitchUp(float length) {
		audioAttractArmour.pitch = AudioPitchRange.Minimum;
		audioAttractArmour.Play();
		
		float elapsedTime = 0f;
		
		// Example: with a length of 4, after 2 s the pitch is Lerp(0.2, 1, 0.5) = 0.6. Lerp clamps
		// its input, so the last step never goes past 1.
		while(elapsedTime <= length) {
			yield return null;
			elapsedTime += Time.deltaTime;
			audioAttractArmour.pitch = Mathf.Lerp(AudioPitchRange.Minimum, AudioPitchRange.Maximum, elapsedTime / length);
		}
		
		audioAttractArmour.Stop();
	}
	
	static void playParticleSystems(ParticleSystem[] particleSystems) {
		foreach(ParticleSystem particleSystem in particleSystems) {
			particleSystem.Play();
		}
	}
	
	/// <summary>
	/// With clear set, live particles vanish at once; otherwise they finish their lifetimes after
	/// emission stops.
	/// </summary>
	static void stopParticleSystems(ParticleSystem[] particleSystems, bool clear) {
		foreach(ParticleSystem particleSystem in particleSystems) {
			particleSystem.Stop();
			
			if(clear) {
				particleSystem.Clear();
			}
		}
	}
	
	void initialVulnerabilityTimerFired() {
		// The shortened duration serves all later cycles: 10 − 4 = 6 s of vulnerability before the
		// 4 s regeneration.
		vulnerabilityTimer.TimerDuration = TotalVulernabilityDuration - RegenerateArmourParticlesDuration;
		invulnerabilityCoroutine = this.StartCoroutineWrapper(becomeInvulnerable(InitialVulnerabilityDuration - InitialVulnerabilityParticlesDelay));
	}
	
	void vulnerabilityTimerFired() {
		invulnerabilityCoroutine = this.StartCoroutineWrapper(becomeInvulnerable(RegenerateArmourParticlesDuration));
	}
	
}
