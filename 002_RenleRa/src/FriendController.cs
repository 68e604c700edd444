/*
 * Runs a friend character. After every frame it pins its root to a fixed z offset and z scale.
 * When its HealthAndDamageNew reports death, it spawns a friendDead copy with its own material. It
 * also exposes jail-pacing animator parameters, which are copied into nullable fields on disable
 * and written back on enable so they survive the object being switched off.
 */
using UnityEngine;

public class FriendController : MonoBehaviour
{
    public enum FriendType
    {
        Bunny,
        Frog
    }

    public GameObject ouchBurst;
    public GameObject loveParticles;
    public Animator animator;
    public Rangef animationSpeed;
    public GameObject friendDead;
    public GameObject mainBone;
    public GameObject helpAudio;
    public Transform rootTransform;

    public float offsetZ;
    public float scaleZ;

    private static class AnimatorConstants
    {
        public static readonly string JailPaceSpeed = "JailPaceSpeed";
        public static readonly string JailNoScreams = "JailNoScreams";
    }

    /// <summary>
    /// Null means the object has not been disabled yet, so OnEnable has nothing to restore; that
    /// includes the first OnEnable, which runs before Start.
    /// </summary>
    private float? cachedJailPaceSpeed = null;
    private bool? cachedJailNoScreams = null;

    private HealthAndDamageNew healthAndDamage;

    void Start()
    {
        this.healthAndDamage = this.GetComponent<HealthAndDamageNew>();
        // OnDestroy removes this handler, so the health component keeps no delegate pointing at a
        // destroyed friend.
        this.healthAndDamage.DeathEvent += deathEventHandler;
    }

    private void LateUpdate()
    {
        if (!this.disableManualZOffset)
        {
            // Skipped when disableManualZOffset is set, but the z scale below is forced every
            // frame regardless, and it also resets x and y scale to 1.
            this.rootTransform.position = new Vector3(this.rootTransform.position.x, this.rootTransform.position.y, this.offsetZ);
        }
        this.rootTransform.localScale = new Vector3(1f, 1f, this.scaleZ);
    }

    void OnDestroy()
    {
        this.healthAndDamage.DeathEvent -= deathEventHandler;
    }

    void OnEnable()
    {
        if (this.cachedJailPaceSpeed != null)
        {
            this.jailPaceSpeed = (float)this.cachedJailPaceSpeed;
        }

        if (this.cachedJailNoScreams != null)
        {
            this.useJailPaceAnimationWithNoScreams = (bool)this.cachedJailNoScreams;
        }
    }

    void OnDisable()
    {
        this.cachedJailPaceSpeed = this.jailPaceSpeed;
        this.cachedJailNoScreams = this.useJailPaceAnimationWithNoScreams;
    }

    public float jailPaceSpeed
    {
        get
        {
            return this.animator.GetFloat(AnimatorConstants.JailPaceSpeed);
        }
        set
        {
            this.animator.SetFloat(AnimatorConstants.JailPaceSpeed, value);
        }
    }

    public bool useJailPaceAnimationWithNoScreams
    {
        get
        {
            return this.animator.GetBool(AnimatorConstants.JailNoScreams);
        }
        set
        {
            this.animator.SetBool(AnimatorConstants.JailNoScreams, value);
        }
    }

    public static readonly Rangef JailPaceSpeedRange = new Rangef(0.75f, 1.25f);

    void showPain()
    {
        Instantiate(this.ouchBurst, this.transform.position, Quaternion.identity);

        this.animator.SetBool("Pain", true);

        // Besides the Pain flag, the love particles are stopped and their live particles cleared
        // at once.
        this.loveParticles.GetComponent<ParticleSystem>().Stop();
        this.loveParticles.GetComponent<ParticleSystem>().Clear();
    }


    private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
    {
        if (this.friendDead)
        {
            // The corpse spawns 10 units further along z and takes this friend's material so it
            // looks the same.
            GameObject dead = Instantiate(this.friendDead, this.transform.position + new Vector3(0.0f, 0.0f, 10.0f), Quaternion.identity) as GameObject;
            dead.GetComponent<Renderer>().material = this.GetComponent<Renderer>().material;
        }
    }

    public bool disableManualZOffset
    {
        get;
        set;
    }

    public bool helpAudioEnabled
    {
        get
        {
            return this.helpAudio.activeSelf;
        }
        set
        {
            this.helpAudio.SetActive(value);
        }
    }

}
