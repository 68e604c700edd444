/*
 * Spawns a floating jail full of friends that cannot be beaten by damage alone. damageEventHandler
 * adds each hit back onto the jail's health and totals it in jailDamage. Once that total reaches
 * MaxJailDamage, the jail locks down and warps out, its friends are hidden, and a wave encounter
 * starts; doors can be closed at that point. While waves run, a repeating timer kills enemies that
 * stray outside the arena. When all waves complete, the same jail object warps back in at a safe
 * point, opens and becomes vulnerable; destroying it can open the doors, and it frees and awards
 * the mac guffins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaMacGuffinTileController : MacGuffinTileController
{
    /// <summary>
    /// Inspector-serialized group of door options, read by damageEventHandler and
    /// jailDestroyedEventHandler.
    /// </summary>
    [Serializable]
    public class DoorProperties
    {
        /// <summary>
        /// When true, every door in doors is closed as soon as the jail's absorbed damage reaches
        /// MaxJailDamage.
        /// </summary>
        public bool closeDoorsWhenJailDisappears;
        /// <summary>
        /// When true, every door in doors is opened when the jail is destroyed.
        /// </summary>
        public bool openDoorsWhenJailDestroyed;
        /// <summary>
        /// Each entry's door object must carry a DoorController, which is fetched on every open and
        /// close.
        /// </summary>
        public DoorSpawnerObserver[] doors;
    }
    
    /// <summary>
    /// One of these is picked at random in Start as the jail's first position.
    /// </summary>
    public Transform[] jailSpawnPoints;
    public DoorProperties doorProperties;

    /// <summary>
    /// safeWarpSpawnPosition keeps a random point only when this array's Contains accepts it.
    /// </summary>
    public Collider[] arenaSpawnColliders;
    /// <summary>
    /// An empty array turns checkOnEnemies into a no-op.
    /// </summary>
    public Collider[] arenaBoundingColliders;

    public GameObject floatingJailPrefab;
    public GameObject macGuffinPrefab;
    public GameObject warpPrefab;

    /// <summary>
    /// Created in Start and set to null once the jail is destroyed.
    /// </summary>
    private GameObject jail;
    /// <summary>
    /// Exists only between the first wave spawning and all waves completing.
    /// </summary>
    private CoroutineTimer enemyCheckTimer;
    /// <summary>
    /// Running total of damage the jail has absorbed, compared against MaxJailDamage.
    /// </summary>
    private float jailDamage;
    
    private static readonly float DelayBeforeSpawningInitialWave = 1.5f;
    private static readonly float ScreenRectInsetFactor = 0.07f;
    private static readonly float EnemyCheckTime = 5f;
    private static readonly float JailWarpInDelay = 0.75f;
    /// <summary>
    /// Example: hits of 0.2 and then 0.15 give 0.35, so the second hit triggers the lockdown.
    /// </summary>
    private static readonly float MaxJailDamage = 0.3f;
    
    /// <summary>
    /// InternalSpawnMacGuffins dereferences jail, so the jail must exist before any spawn call
    /// reaches it.
    /// </summary>
    protected override void Start() {
        // instantiate jail
        jail = Instantiate(floatingJailPrefab, jailSpawnPoints.RandomValue().position, Quaternion.identity) as GameObject;
        
        // register event
        jail.GetComponent<JailController>().JailDestroyedEvent += jailDestroyedEventHandler;
        // Only this subscription drives the lockdown; it is removed once the threshold is reached.
        jail.GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
        
        // assign tracking object
        trackingObject = jail;
        
        base.Start();
    }
    
    protected override void InternalSpawnMacGuffins(int numberOfMacGuffins) {
        // Friends are loaded in the same count as the base class spawns, tinted with the friend
        // material of the object tagged LevelDetails.
        base.InternalSpawnMacGuffins(numberOfMacGuffins);
        
        // load friends into jail
        GameObject levelDetails = GameObject.FindWithTag("LevelDetails");
        jail.GetComponent<JailController>().SpawnFriends(numberOfMacGuffins, levelDetails. GetComponent<ThemeController>().friendMaterial);
        
    }

    /// <summary>
    /// Runs once, started by damageEventHandler. Its order matters: the jail is made invincible,
    /// the close animation is allowed to finish, and only then is the jail warped out. The wave
    /// system starts after a further settle delay.
    /// </summary>
    private IEnumerator hideJailAndSpawnWave() {
        SceneSingleton<ScreenEffects>.SharedSceneInstance.ShowAlarmFlash();
        jail.GetComponent<HealthAndDamageNew>().isInvincible = true;
        
        // get jail controller
        JailController jailController = jail.GetComponent<JailController>();
        
        // start closing jail and wait for it to close
        jailController.ShowAlarm();
        float lockdownAnimationLength;
        jailController.ShowLockdownClose(out lockdownAnimationLength);
        // Waits exactly as long as ShowLockdownClose reports for its animation.
        yield return new WaitForSeconds(lockdownAnimationLength);

            // warp jail out
        GameObject warp = Instantiate(warpPrefab, jail.transform.position, Quaternion.identity) as GameObject;
        // Restores the scale and deactivates the jail instead of destroying it, so showJail can
        // reuse this same object later.
        ItemWarper.ItemWarpedOutDelegate itemWarpedOutHandler = delegate(GameObject gameObject, Vector3 initialScale) {
            gameObject.transform.localScale = initialScale;
            gameObject.SetActive(false);
        };
        // Restores the scale and deactivates the jail instead of destroying it, so showJail can
        // reuse this same object later.
        warp.GetComponent<ItemWarper>().WarpOutItems(new GameObject[] {jail}, true, itemWarpedOutHandler, null);
        
        // hide friends
        foreach (GameObject friend in jailController.capturedFriends) {
            // Friends are tracked through capturedFriends and reactivated in showJail.
            friend.SetActive(false);    
        }
        
        // wait a little bit for things to settle down
        yield return new WaitForSeconds(DelayBeforeSpawningInitialWave);
        
        // setup wave system
        WaveEncounterController waveEncounterController = GetComponent<WaveEncounterController>();
        // showJail is reached only through this event, via allWavesCompletedEventHandler.
        waveEncounterController.AllWavesCompletedEvent += allWavesCompletedEventHandler;
        // Receives the number of captured friends and safeWarpSpawnPosition as its position
        // source.
        waveEncounterController.Setup(jail.GetComponent<JailController>().capturedFriends.Count, safeWarpSpawnPosition);
        
        // spawn first wave
        waveEncounterController.SpawnWave();
        
        // start enemy check timer
        enemyCheckTimer = new CoroutineTimer(EnemyCheckTime, 0, 0, true);
        // checkOnEnemies keeps running on this timer until allWavesCompletedEventHandler stops it.
        enemyCheckTimer.Start(gameObject, checkOnEnemies);

    }

    /// <summary>
    /// Undoes hideJailAndSpawnWave. If no safe point is found, the jail reappears where it warped
    /// out. Invincibility is cleared only after the warp-in completes plus JailWarpInDelay.
    /// </summary>
    private void showJail() {
        jail.SetActive(true);

        JailController jailController = jail.GetComponent<JailController>();
        jailController.texture = JailController.JailTexture.Black;
        jailController.StopAlarm();

        foreach (GameObject friend in jailController.capturedFriends) {
            friend.SetActive(true);
        }
        
        Vector3? spawnPosition = safeWarpSpawnPosition();
        if (spawnPosition.HasValue) {
            jail.transform.position = spawnPosition.Value;
        }

        GameObject warp = Instantiate(warpPrefab, jail.transform.position, Quaternion.identity) as GameObject;
        warp.GetComponent<ItemWarper>().WarpInItems(new GameObject[] { jail }, true, delegate {
            CoroutineTimer jailInterventionTimer = new CoroutineTimer(JailWarpInDelay);
            jailInterventionTimer.Start(gameObject, delegate {
                jail.GetComponent<JailController>().ShowLockdownOpen();
                jail.GetComponent<HealthAndDamageNew>().isInvincible = false;
            });
        });
    }

    /// <summary>
    /// A null from the chooser ends the loop and is returned as is. Any returned point is redrawn
    /// until arenaSpawnColliders accepts it.
    /// </summary>
    private Vector3? safeWarpSpawnPosition() {
        // keep trying positions within the arena until one does not collide with terrain or another object
        Vector3? p;
        do {
            p = LoversUtilities.ChooseRandomPointOnScreenNotCollidingWithTerrain(2f, ScreenRectInsetFactor);
        } while (p.HasValue && !arenaSpawnColliders.Contains(p.Value));
        
        return p;
    }
    
    /// <summary>
    /// Forcing damage equal to an enemy's whole current health kills it through the normal damage
    /// path rather than destroying it outright.
    /// </summary>
    private void checkOnEnemies() {
        // skip check if no bounding colliders
        if (arenaBoundingColliders.Length == 0) {
            return;
        }
        
        // destroy enemies that despawn outside the arena
        WaveEncounterController waveEncounterController = GetComponent<WaveEncounterController>();
        IList<GameObject> activeEnemies = waveEncounterController.ActiveItems();
        foreach (GameObject g in activeEnemies) {
            if (!arenaBoundingColliders.Contains(g.transform.position)) {
                HealthAndDamageNew healthAndDamage = g.GetComponent<HealthAndDamageNew>();
                healthAndDamage.ForceDamage(healthAndDamage.health, null);
            }
            
        }
    }
    
    /// <summary>
    /// Only the jail's HealthAndDamageNew is subscribed; the sender check guards against any other
    /// source.
    /// </summary>
    private void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
        // is the jail taking the damage?
        if (sender == jail) {
            // stash some health
            HealthAndDamageNew healthAndDamage = jail.GetComponent<HealthAndDamageNew>();
            // Offsets the hit so only jailDamage records it.
            healthAndDamage.health += eventArgs.damage;            
            
            // keep track of how much damage the jail took
            jailDamage += eventArgs.damage;
            
            // is it enough?
            if (jailDamage >= MaxJailDamage) {
                // remove this listener
                healthAndDamage.DamageEvent -= damageEventHandler;
                
                // The listener was removed just above, so this coroutine starts only once.
                StartCoroutine(hideJailAndSpawnWave());
                
                if (doorProperties.closeDoorsWhenJailDisappears) {
                    // close doors
                    foreach (DoorSpawnerObserver doorSpawnerObserver in doorProperties.doors) {
                        doorSpawnerObserver.door.GetComponent<DoorController>().Close(true);
                    }
                }
                
            }
        }
    }
    
    private void allWavesCompletedEventHandler() {
        // stop enemy check, its wasted effort now
        enemyCheckTimer.Stop();
        // Nulled so the stopped timer is not kept.
        enemyCheckTimer = null;
        
        showJail();
    }
    
    /// <summary>
    /// The conversion coroutine receives jail as an argument before the field is nulled, so
    /// clearing the field does not affect it. The award callback runs with zero delay.
    /// </summary>
    private void jailDestroyedEventHandler(GameObject oldJail, GameObject destroyedJail) {
        // remove event listener
        jail.GetComponent<JailController>().JailDestroyedEvent -= jailDestroyedEventHandler;
        
        // open doors
        if (doorProperties.openDoorsWhenJailDestroyed) {
            foreach (DoorSpawnerObserver doorSpawnerObserver in doorProperties.doors) {
                doorSpawnerObserver.door.GetComponent<DoorController>().Open(true);
            }
        }
        
        StartCoroutine(
            JailController.ConvertJailedMacGuffinsToCollectibleMacGuffins(jail, macGuffinPrefab, 
            0f, 
            delegate() {
            AwardMacGuffins(totalNumberOfMacGuffins);
            })
        );

            // forget jail world position
        jail = null;
    }
}
