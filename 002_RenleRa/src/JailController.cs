/*
 * Drives a jail that holds captured friend objects. SpawnFriends creates the friends and records
 * them, and Update then pins them to the jail every frame. The Show and Stop methods play
 * lockdown, digging and alarm effects. When the attached HealthAndDamageNew raises its death
 * event, the jail spawns a destroyed copy, hands orbit state over to it if it is orbiting, and
 * passes both objects on through JailDestroyedEvent. Two static coroutines work alongside: one
 * turns a jail's friends into collectible prefabs, and the other polls each frame until a jail
 * stands on a given tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JailController : MonoBehaviour
{
	
	private static readonly string DiggingAnimatorTriggerName = "DiggingTrigger";

	private static readonly string LockdownCloseAnimationName = "JailLockdownClose";
	private static readonly string LockdownOpenAnimationName = "JailLockdownOpen";
	private static readonly float LockdownCloseAnimationLength = 1f;

    private static readonly float FriendOffsetFactorGrounded = 0.65f;
    private static readonly float FriendOffsetFactorFloating = 0.65f;

    /// <summary>
    /// The second argument is null for Floating jails, because the death handler spawns no
    /// destroyed copy for that type.
    /// </summary>
    public delegate void JailDestroyedEventHandler( GameObject jail , GameObject destroyedJail );
    public JailDestroyedEventHandler JailDestroyedEvent;

	public enum JailType
	{
		Grounded,
		Floating,
        Orbiting
	}
	
	public enum JailTexture
	{
		Unknown = -1,
		Green = 0,
		Red = 1,
		Black = 2
	}
	
	[System.Serializable]
	public class Materials
	{
		public Material greenMaterial;
		public Material redMaterial;
		public Material blackMaterial;
	}

	public JailType jailType;
	
	public Transform mainTransform;
	public ParticleSystem alarmParticleSystem;
	public Animation lockdownPlaneAnimation;
	public AudioSource audioLockdown;
	public AudioSource audioLockdownEnd;
	
	public Materials materials;
	
	public GameObject friendPrefab;
	public GameObject destroyedJailPrefab;

    /// <summary>
    /// Stays null until the first SpawnFriends call. From then on it builds up the friends from
    /// every call.
    /// </summary>
    private List<GameObject> _capturedFriends;
    public IList<GameObject> capturedFriends
    {
        get
        {
            // Callers get a read-only view, or null if no friends were ever spawned, so they must
            // check for null before reading Count.
            return _capturedFriends != null ? _capturedFriends.AsReadOnly() : null;
        }
    }
	
	public bool terrainAttachmentEnabled
	{
		set
		{
			GetComponent<TerrainMovementCommand>().enabled = value;
		}
	}
	
	public bool colliderEnabled
	{
		set
		{
			GetComponent<Collider>().enabled = value;
		}
	}
	
	public JailTexture texture
	{
		get
		{
			// Works out the texture by comparing the renderer's current material with each
			// configured material in turn. It returns Unknown if none of them match.
			if (GetComponent<Renderer>().material == materials.greenMaterial)
			{
				return JailTexture.Green;
			}
			if (GetComponent<Renderer>().material == materials.redMaterial)
			{
				return JailTexture.Red;
			}
			if (GetComponent<Renderer>().material == materials.blackMaterial)
			{
				return JailTexture.Black;
			}
			return JailTexture.Unknown;
		}
		set
		{
			// Setting Unknown matches no branch, so the material is left as it is.
			if (value == JailTexture.Green)
			{
				GetComponent<Renderer>().material = materials.greenMaterial;
			}
			else if (value == JailTexture.Red)
			{
				GetComponent<Renderer>().material = materials.redMaterial;
			}
			else if (value == JailTexture.Black)
			{
				GetComponent<Renderer>().material = materials.blackMaterial;
			}
		}
	}
	
	
	private Transform selfTransform;
	private Animator animator;

	void Awake()
	{
		selfTransform = transform;
		animator = GetComponent<Animator>();
	}

    void OnEnable()
    {
        // Subscribes here and unsubscribes in OnDisable, so a disabled jail does not react to
        // death events.
        GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
    }

    void OnDisable()
    {
        GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
    }

	void Update()
	{
		if (_capturedFriends != null)
		{
			Vector3 offset = selfTransform.up * friendOffsetFactor();
			Quaternion rotation = selfTransform.rotation;
	        foreach (GameObject friend in _capturedFriends)
	        {
                // Grounded friends copy both the jail's position and its rotation. Floating and
                // Orbiting friends only have their position set, placed half a unit toward
                // negative z from mainTransform, and keep their own rotation.
                if (jailType == JailType.Grounded)
                {
                    friend.transform.position = selfTransform.position + offset;
                    friend.transform.rotation = rotation;
                }
                else if (jailType == JailType.Floating || jailType == JailType.Orbiting)
                {
                    friend.transform.position = mainTransform.position + offset + Vector3.forward * -0.5f;
                }
	        }
		}
	}
	
	public List<GameObject> SpawnFriends(int numberOfFriends, Material friendMaterial)
	{
		if (_capturedFriends == null)
		{
	        _capturedFriends = new List<GameObject>();
		}

        // Spreads pace speeds evenly over the range. For example, with a range of 1 to 3 and 4
        // friends the step is 0.5, giving speeds of 1, 1.5, 2 and 2.5, so the maximum itself is
        // never given out. With 0 friends the float division yields infinity or NaN, but the loop
        // never runs and an empty list comes back.
        float pace_speed_increment = (FriendController.JailPaceSpeedRange.Maximum - FriendController.JailPaceSpeedRange.Minimum) / numberOfFriends;

        List<GameObject> friends = new List<GameObject>( numberOfFriends );

        for (int i = 0 ; i < numberOfFriends ; ++i )
		{
            GameObject friend = Instantiate( friendPrefab , selfTransform.position + selfTransform.up * friendOffsetFactor() , Quaternion.identity ) as GameObject;

			// Set the material.
			Renderer renderer = friend.GetComponent<Renderer>();
			renderer.material = friendMaterial;
	        
	        FriendController controller = friend.GetComponent<FriendController>();
            controller.jailPaceSpeed = FriendController.JailPaceSpeedRange.Minimum + (i * pace_speed_increment);
            // Every second friend, at odd indices, uses the pace animation without screams.
            if (i % 2 == 1)
            {
                controller.useJailPaceAnimationWithNoScreams = true;
            }
            
            _capturedFriends.Add(friend);
            friends.Add(friend);

            // Floating and Orbiting friends become children of the jail, so they move along with
            // it between the position updates in Update.
            if (jailType == JailType.Floating || jailType == JailType.Orbiting)
            {
                friend.transform.parent = transform;
            }
		}

        // Only this call's friends are returned, while _capturedFriends holds the friends from
        // every call.
        return friends;
	}
	
	public void ShowLockdownClose(out float animationLength)
	{
		audioLockdown.Play();
		lockdownPlaneAnimation.Play( LockdownCloseAnimationName );
		// Hands back a fixed 1 second so the caller can wait for the close animation. It is not
		// read from the clip.
		animationLength = LockdownCloseAnimationLength;
	}
	
	public void ShowLockdownOpen()
	{
		audioLockdownEnd.Play();
		lockdownPlaneAnimation.Play( LockdownOpenAnimationName );
	}
	
	public void ShowDigging()
	{
        animator.SetTrigger( DiggingAnimatorTriggerName );
	}
	
	public void ShowAlarm()
	{
		// Switches the jail to the red material. StopAlarm does not switch it back.
		texture = JailTexture.Red;
		alarmParticleSystem.Play();
	}
	
    public void StopAlarm()
    {
        alarmParticleSystem.Stop();
        // Clear removes particles that are still alive, so the effect disappears at once instead
        // of fading out.
        alarmParticleSystem.Clear();
    }

    private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
    {
        GameObject destroyedJail = null;

        // Only Grounded and Orbiting jails leave a destroyed copy behind. A Floating jail forwards
        // null.
        if (jailType == JailType.Grounded)
        {
            destroyedJail = Instantiate(destroyedJailPrefab, selfTransform.position, selfTransform.rotation) as GameObject;
        }
        else if (jailType == JailType.Orbiting)
        {
            destroyedJail = Instantiate(destroyedJailPrefab, selfTransform.position, selfTransform.rotation) as GameObject;

            MoonController thisMoonController = GetComponent<MoonController>();
            // The live jail's orbit line is destroyed, and the wreck's MoonController is given the
            // same parent, radius, angular velocity and last angle, so it carries on along the
            // same orbit.
            Destroy(thisMoonController.moonOrbitRenderer);

            MoonController destroyedJailMoonController = destroyedJail.GetComponent<MoonController>();
            destroyedJailMoonController.Setup(thisMoonController.orbitalParent, thisMoonController.orbitalRadius,
                                              thisMoonController.angularVelocity, thisMoonController.previousAngle);
        }

        // Foward the event.
        if (JailDestroyedEvent != null)
        {
            JailDestroyedEvent(gameObject, destroyedJail);
        }
    }

    private float friendOffsetFactor()
    {
        if (jailType == JailType.Grounded)
        {
            return FriendOffsetFactorGrounded;
        }
        else if (jailType == JailType.Floating || jailType == JailType.Orbiting)
        {
            return FriendOffsetFactorFloating;
        }

        return 0f;
    }

    public static IEnumerator ConvertJailedMacGuffinsToCollectibleMacGuffins(GameObject jail, GameObject macGuffinPrefab,
                                                                             float delayBetweenConversions, System.Action completionHandler = null)
    {
        JailController jailController = jail.GetComponent<JailController>();
        JailType jailType = jailController.jailType;

        IList<GameObject> capturedFriends = jailController.capturedFriends;
        // All bone positions are captured before the first wait, so friends destroyed later in the
        // loop do not change the positions still to be used.
        Vector3[] positions = new Vector3[jailController.capturedFriends.Count];
        for (int i = 0; i < jailController.capturedFriends.Count; ++i)
        {
            GameObject friend = jailController.capturedFriends[i];
            positions[i] = friend.GetComponent<FriendController>().mainBone.transform.position;
        }

        for (int i = 0; i < positions.Length; ++i)
        {
            // The delay comes before each conversion, the first one included, so n friends take n
            // times the delay in total.
            yield return new WaitForSeconds(delayBetweenConversions);

            Vector3 position = positions[i];

            // Only Grounded friends are destroyed. Friends of Floating and Orbiting jails stay
            // where they are, and a prefab is still spawned at their position.
            if (jailType == JailType.Grounded)
            {
                Destroy(capturedFriends[i]);
            }

            // Each collectible appears 5 units toward positive z from where its friend's bone was.
            Instantiate(macGuffinPrefab, position + Vector3.forward * 5f, Quaternion.identity);
        }

        if (completionHandler != null)
        {
            completionHandler();
        }
    }

    public static IEnumerator SearchForJail(Vector3 position, System.Action<GameObject> completionHandler)
    {
        Transform enemiesFolderTransform = FolderManager.SharedInstance.GetFolderTransform(Folder.Enemies);

        LevelTileMap levelTileMap = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>().tileMap;

        GameObject tile = levelTileMap.TileAtWorldPosition(position);

        GameObject jail = null;
        // Checks every child of the enemies folder once per frame until one of them sits on the
        // same tile as the given position. If none ever appears, the coroutine keeps polling and
        // the handler is never called.
        while (jail == null)
        {
            JailController[] jailControllers = enemiesFolderTransform.GetComponentsInChildren<JailController>();
            foreach (JailController jailController in jailControllers)
            {
                if (levelTileMap.TileAtWorldPosition(jailController.transform.position) == tile)
                {
                    jail = jailController.gameObject;
                    break;
                }
            }

            if (jail == null)
            {
                yield return null;
            }
        }

        completionHandler(jail);
    }
}
