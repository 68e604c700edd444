/*
 * Controls a jail planet. At Awake it is given a random uniform size between 0.9 and 1.3, and at
 * Start it registers as a camera focus target. SpawnWalkers places walkers at random angles on the
 * surface, each with link particles. ShowInternalFriends opens the base doors and spawns pacing
 * friends, and HideInternalFriends closes the doors and destroys those friends after a one-second
 * wait. Liberate runs only once and can remove camera focus 6.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlanetController : MonoBehaviour, IRadiusProvider {
    public GameObject orbit;
    public GameObject spawnPointHolder;
    public GameObject spawnPoint;
    public GameObject liberationMessage;

    public Animation baseDoorsHolderAnimation;
    public Transform baseFriendsSpawnPointTransform;

    public AudioSource audioJailHide, audioJailResurface;
    public GameObject audioAlarm;

    public GameObject friendPrefab;
    public GameObject enemyLinkParticlesPrefab;

    public GameObject baseFrontPlane;
    public Material baseFrontGreenMat;

    private static readonly Rangef SizeRange = new Rangef(0.9f, 1.3f);
    private static readonly string BaseDoorsOpenAnimationName = "PlanetBaseDoorsOpen";
    private static readonly string BaseDoorsCloseAnimationName = "PlanetBaseDoorsClose";
    private static readonly float BaseDoorsCloseWaitTime = 1.0f;

    /// <summary>
    /// Set only by Liberate, and once set it is never cleared.
    /// </summary>
    public bool liberated { get; private set; }

    /// <summary>
    /// Holds the friends from the most recent ShowInternalFriends. It is null before that call and
    /// after the hide coroutine clears it.
    /// </summary>
    private List<GameObject> internalFriends;
    private PlanetView planetView;
    private SphereCollider sphereCollider;
    private Transform selfTransform;
    /// <summary>
    /// Holds the material present at Awake, so hiding the friends can restore it after the green
    /// material was swapped in.
    /// </summary>
    private Material baseFrontNormalMat;
	
    void Awake() {
        planetView = GetComponent<PlanetView>();
        sphereCollider = GetComponent<SphereCollider>();
        selfTransform = transform;
        baseFrontNormalMat = baseFrontPlane.GetComponent<Renderer>().material;
        float size = SizeRange.RandomValue();
        // All three axes get the same value, which the radius property relies on because it reads
        // only the x scale.
        transform.localScale = new Vector3(size, size, size);
    }

    void Start() {
        GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().
            RegisterCameraFocusTarget(gameObject);
    }

    public List<GameObject> SpawnWalkers(int numberOfWalkers, GameObject[] walkerPrefabs, bool digOut = false, Rangef appearanceDelayRange = null) {
        List<GameObject> walkers = new List<GameObject>(numberOfWalkers);
        for (int i = 0; i < numberOfWalkers; i++) {
            // Rotations add up: each walker turns the holder a further random whole number of
            // degrees from its previous orientation, so spawn angles are random around the planet.
            spawnPointHolder.transform.Rotate(0, 0, Random.Range(0, 360));
            GameObject prefab = walkerPrefabs.RandomValue();

            GameObject newWalker = Instantiate(prefab, spawnPoint.transform.position,
                                               spawnPointHolder.transform.rotation) as GameObject;

            GameObject enemyLinkParticles = Instantiate(enemyLinkParticlesPrefab,
                                                        spawnPoint.transform.position,
                                                        spawnPointHolder.transform.rotation) as GameObject;
           
            // The stream lifetime is multiplied by the planet scale; for example, a planet of size
            // 1.2 gives a lifetime 1.2 times the prefab's.
            enemyLinkParticles.GetComponent<JailEnemyLinkParticlesController>().streamParticles.startLifetime *= selfTransform.localScale.x;
            // Parenting makes the link particles move with the walker and be destroyed with it.
            enemyLinkParticles.transform.parent = newWalker.transform;

            walkers.Add(newWalker);
            
            if (digOut) {
                // When digOut is true, a non-null appearanceDelayRange must be passed, because its
                // default is null.
                newWalker.GetComponent<WalkerDigOut>().DigOut(appearanceDelayRange.RandomValue());
            }
        }
        return walkers;
    }

    public void ShowInternalFriends(int numberOfFriends) {
        baseDoorsHolderAnimation.Play(BaseDoorsOpenAnimationName);
        baseFrontPlane.GetComponent<Renderer>().material = baseFrontGreenMat;
        Material greenMarineMat = GameObject.FindWithTag("LevelDetails").
            GetComponent<ThemeController>().friendMaterial;
        // The speed range is split into equal steps. For example, a range of 1 to 3 with 4 friends
        // gives a step of 0.5 and speeds 1, 1.5, 2 and 2.5, so the maximum itself is never
        // assigned.
        float speedIncrement = (FriendController.JailPaceSpeedRange.Maximum -
                                FriendController.JailPaceSpeedRange.Minimum) / numberOfFriends;
        // The friends are built in a local list, which replaces the field only after all of them
        // exist.
        List<GameObject> internalFriends = new List<GameObject>(numberOfFriends);
        for (int i = 0; i < numberOfFriends; i++) {
            GameObject friend = Instantiate(friendPrefab, baseFriendsSpawnPointTransform.position,
                                            Quaternion.identity) as GameObject;
            friend.GetComponent<Renderer>().material = greenMarineMat;
            FriendController fc = friend.GetComponent<FriendController>();
            fc.jailPaceSpeed = FriendController.JailPaceSpeedRange.Minimum + i * speedIncrement;
            // Friends at odd indices use the jail pace animation without screams, so the group
            // alternates between the two.
            if (i % 2 == 1) {
                fc.useJailPaceAnimationWithNoScreams = true;
            }
            fc.disableManualZOffset = true;
            fc.helpAudioEnabled = true;
            internalFriends.Add(friend);
        }
        this.internalFriends = internalFriends;
    }
    
    /// <summary>
    /// The duration output equals the coroutine's wait before the friends are destroyed, so callers
    /// can time their next step to the door closing.
    /// </summary>
    public void HideInternalFriends(out float duration) {
        duration = BaseDoorsCloseWaitTime;
        StartCoroutine(hideInternalFriendsCoroutine());
    }

    private IEnumerator hideInternalFriendsCoroutine() {
        baseFrontPlane.GetComponent<Renderer>().material = baseFrontNormalMat;
        baseDoorsHolderAnimation.Play(BaseDoorsCloseAnimationName);
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Minor);
        yield return new WaitForSeconds(BaseDoorsCloseWaitTime);
        // handle case when this gets destroyed mid-change 
        if (internalFriends != null) {
            // Iterating from the end keeps RemoveAt from shifting elements that have not been
            // visited yet.
            for (int i = internalFriends.Count - 1; i >= 0; i--) {
                GameObject friend = internalFriends[i];
                internalFriends.RemoveAt(i);
                Destroy(friend);
            }
            internalFriends = null;
        }
    }

    public void Liberate(bool unregisterCameraFocus) {
        // The flag makes repeated calls do nothing, so the liberation view and resurface sound
        // play only once.
        if (!liberated) {
            planetView.ShowLiberation();
            if (unregisterCameraFocus) {
                StartCoroutine(postLiberationSequence());
            }
            audioJailResurface.Play();
            liberated = true;
        }
    }

    public void UnregisterCameraFocus() {
        GameObject.FindWithTag("CameraTarget").GetComponent<CameraTarget>().
                    UnregisterCameraFocusTarget(gameObject);
    }

    private IEnumerator postLiberationSequence() {
        // The planet stays a camera focus target for 6.5 seconds before it is removed.
        yield return new WaitForSeconds(6.5f);
        UnregisterCameraFocus();
    }

    /// <summary>
    /// Spawns a liberation message at the given position and parents it to the main camera, so the
    /// text then moves with the view.
    /// </summary>
    private void growText(string message, Vector3 messagePosition) {
        GameObject showLiberationText = Instantiate(liberationMessage, messagePosition,
                                                    Quaternion.identity) as GameObject;
        showLiberationText.GetComponent<TextMesh>().text = message;
        showLiberationText.transform.parent = Camera.main.transform;
    }

    public float radius {
        // Converts the collider's local radius to the planet's scaled size; for example, radius 10
        // at scale 1.2 gives 12.
        get { return sphereCollider.radius * selfTransform.localScale.x; }
    }
}
