/*
 * Runs a black hole that switches on its orbit after a start-up delay and explodes when a friendly
 * bullet hits it while the invincibility screen is visible, or when the ship or shield touches it
 * if that is enabled. Exploding sets the state to Disabled, which turns off the orbit's gravity,
 * starts a cooldown that sets it back to Enabled, shakes the camera and spawns effect and audio
 * prefabs. It also destroys enemy and neutral bullets that reach it, randomizes a plane's scale on
 * a timer, and unlocks an achievement when the orbit reports an escape.
 */
using UnityEngine;

public class BlackHoleController : MonoBehaviour, IRadiusProvider
{
    #region Internal Types

    public enum State
    {
        Enabled,
        Disabled
    }

    #endregion

    #region Externally Available Methods

    public float radius
    {
        get
        {
            // Takes only the x scale, so it matches the collider's world radius just under uniform
            // scaling.
            return sphereCollider.radius * selfTransform.localScale.x;
        }
    }

    public State currentState
    {
        get
        {
            return _currentState;
        }
        private set
        {
            // Acting only on a real change means hits during the cooldown neither restart the
            // timer nor explode again. The backing field starts at its default, Enabled, without
            // calling ToggleGravity.
            if (value != _currentState)
            {
                _currentState = value;
                if (_currentState == State.Disabled)
                {
                    orbit.ToggleGravity(false);
                    cooldownTimer.Start(gameObject,()=>{currentState = State.Enabled;});
                    explode();
                }
                else if (_currentState == State.Enabled)
                {
                    orbit.ToggleGravity(true);
                }
            }
        }
    }

    #endregion

    #region Private

    private static readonly float OrbitDelay = 3.5f;
    private static readonly float ExplosionAudioInstantiationDistance = 40f;

    public AnimationCurveOrbit orbit;

    public ScreenVisibility invincibilityScreenVisibility;
    public CoroutineTimer cooldownTimer;
    public bool shipImpactTriggersExplosion;
    public CameraShakeAnimationType shakeType;

    public Transform planeTransform;
    public float planeScaleRandomization;
    public CoroutineTimer randomizeScaleTimer;
    private float planeInitialScale;

    public GameObject blackHoleExplosionPrefab;
    public GameObject audioExplosionPrefab;

    private Transform selfTransform;
    private SphereCollider sphereCollider;
    private GameObject ship;
    private State _currentState;

    private void OnEnable()
    {
        AnimationCurveOrbit orbit;
        // The local variable hides the field; the handler is subscribed only when the component is
        // found, and OnDisable removes it to keep subscriptions from stacking.
        if (this.orbit.GetComponent(out orbit))
        {
            orbit.OrbitEscapedWhileNotExternallyDisabledEvent += orbitEscapedWhileNotExternallyDisabledEventHandler;
        }
    }

    private void OnDisable()
    {
        AnimationCurveOrbit orbit;
        if (this.orbit.GetComponent(out orbit))
        {
            orbit.OrbitEscapedWhileNotExternallyDisabledEvent -= orbitEscapedWhileNotExternallyDisabledEventHandler;
        }
    }

    private void Awake()
    {
        selfTransform = GetComponent<Transform>();
        sphereCollider = GetComponent<SphereCollider>();
        CoroutineTimer timer = new CoroutineTimer(OrbitDelay, 0f, 0f);
        // The orbit stays inactive for OrbitDelay seconds, 3.5, before the timer turns it on.
        orbit.gameObject.SetActive(false);
        timer.Start(gameObject, enableOrbit);

        if (planeTransform != null)
        {
            planeInitialScale = planeTransform.localScale.x;
            // Runs only when a plane is assigned, since randomizeScale relies on the starting
            // scale recorded here.
            randomizeScaleTimer.Start(gameObject, randomizeScale);
        }
    }

    private void Start()
    {
        ship = GameObject.FindWithTag("Ship");

        if (GetComponent<CameraFocusTarget>() != null)
        {
            GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().RegisterCameraFocusTarget(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        BulletController bc;
        // The friendly-bullet case comes first; a friendly bullet hit while the screen is not
        // visible falls through and is neither destroyed nor counted.
        if (other.CompareTag("Bullet") && other.GetComponent(out bc) && bc.origin == BulletController.BulletOrigin.Friendly && invincibilityScreenVisibility.visible)
        {
            currentState = State.Disabled;
        }
        else if (shipImpactTriggersExplosion && (other.CompareTag("ShipHitSphere") || other.CompareTag("Shield")))
        {
            currentState = State.Disabled;
        }
        else if (other.CompareTag("Bullet") && other.GetComponent(out bc))
        {
            if (bc.origin == BulletController.BulletOrigin.Enemy || bc.origin == BulletController.BulletOrigin.ChaoticNeutral)
            {
                other.GetComponent<BulletController>().DestroyBullet();
            }
        }
    }

    #endregion

    #region Private Methods

    private void enableOrbit()
    {
        orbit.gameObject.SetActive(true);
    }

    private void randomizeScale()
    {
        // Picks one value within plus or minus planeScaleRandomization of the starting scale and
        // applies it to all axes.
        float scale = UnityEngine.Random.Range(planeInitialScale - planeScaleRandomization, planeInitialScale + planeScaleRandomization);
        planeTransform.localScale = new Vector3(scale, scale, scale);
    }

    private void explode()
    {
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Medium);
        Instantiate(blackHoleExplosionPrefab, selfTransform.position, Quaternion.identity);
        Vector3 audioExplosionPosition = selfTransform.position;
        if (ship.NotNullAndActive())
        {
            // Puts the sound 40 units from the ship toward the hole: with the ship at the origin
            // and the hole at (100, 0, 0) it plays at (40, 0, 0). Without an active ship it plays
            // at the hole.
            audioExplosionPosition = ship.transform.position + (selfTransform.position - ship.transform.position).normalized * ExplosionAudioInstantiationDistance;
        }
        Instantiate(audioExplosionPrefab, audioExplosionPosition, Quaternion.identity);
    }

    #endregion
    #region Event Handlers

    private void orbitEscapedWhileNotExternallyDisabledEventHandler()
    {
        AchievementManager.UnlockAchievement(AchievementID.EscapeBlackHoleWithoutShooting, PlayerNumber.PlayerAll);
    }

    #endregion
}
