/*
 * Spawns a jail at a random spawn point and loads friends into it. Destroying the jail triggers an
 * alarm flash. It frees the jailed mac guffins after a random delay and awards them, then brings
 * in a kamikaze bomb through an enemy warp away from the ship. The destroyed jail is then set to
 * alarm. OnDestroy unsubscribes only while the jail still exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombMacGuffinTileController : MacGuffinTileController
{
    public Transform[] jailSpawnPoints;
    public Transform[] bombSpawnPoints;
    
    /// <summary>
    /// Its KamikazeBombExplosionLayout explosionDetails are copied onto each warped-in bomb.
    /// </summary>
    public GameObject explosionLayout;
    
    public GameObject jailPrefab;
    public GameObject macGuffinPrefab;
    public GameObject enemyWarpPrefab;
    public GameObject kamikazeBombPrefab;
    
    /// <summary>
    /// Set in Start and nulled once the jail is destroyed.
    /// </summary>
    private GameObject jail;

    /// <summary>
    /// One value in 0.1 to 0.3 is drawn per jail destruction.
    /// </summary>
    private static readonly Rangef MacGuffinAwardDelayRange = new Rangef(0.1f, 0.3f);
    private static readonly float DelayBeforeSpawningWarp = 3.5f;
    private static readonly float DelayBeforeSpawningBomb = 1f;

    protected override void Start() {
        // instantiate jail
        jail = Instantiate(jailPrefab, jailSpawnPoints.RandomValue().position, Quaternion.identity) as GameObject;
        
        // register with events
        jail.GetComponent<JailController>().JailDestroyedEvent += jailDestroyedEventHandler;
        
        // assign tracking object
        trackingObject = jail;
        
        base.Start();
    }
    
    void OnDestroy() {
        if (jail != null) {
            jail.GetComponent<JailController>().JailDestroyedEvent -= jailDestroyedEventHandler;
        }
    }
    
    protected override void InternalSpawnMacGuffins(int numberOfMacGuffins) {
        base.InternalSpawnMacGuffins(numberOfMacGuffins);
        
        // load friends into jail
        GameObject levelDetails = GameObject.FindWithTag("LevelDetails");
        jail.GetComponent<JailController>().SpawnFriends(numberOfMacGuffins, levelDetails. GetComponent<ThemeController>().friendMaterial);
    }
    
    /// <summary>
    /// Waits DelayBeforeSpawningWarp, places the warp, then waits DelayBeforeSpawningBomb before
    /// warping the bomb in.
    /// </summary>
    private IEnumerator spawnKamikazeBomb() {
        // wait for friends to exit
        yield return new WaitForSeconds(DelayBeforeSpawningWarp);

        // choose position - a shuffled spawn point away from the ship
        List<Transform> shuffledSpawnPoints = new List<Transform>(bombSpawnPoints);
        shuffledSpawnPoints.Shuffle();
        Vector3? spawnPosition = null;
        // The loop never breaks, so the last clear point in the shuffled order wins. For example,
        // in order A, B, C with A and C clear, C is used.
        foreach(Transform t in shuffledSpawnPoints) {
            
            // avoid ship by finding spawn point with nothing detected in surrounding area
            int layerMask = 1 << LayerMask.NameToLayer("ShipHitSphere");
            // The probe radius is twice the bomb prefab's SphereCollider radius, and it tests only
            // the ShipHitSphere layer.
            if (!Physics.CheckSphere(t.position, kamikazeBombPrefab.GetComponent<SphereCollider>().radius * 2, layerMask)) {
                spawnPosition = t.position;
            }
        }
        
        // If every point is blocked, the coroutine ends here with no warp or bomb spawned.
        if (!spawnPosition.HasValue) {
            throw new System.Exception("Unable to find spawn point for warp");
        }

        // instantiate warp
        GameObject warp = Instantiate(enemyWarpPrefab, spawnPosition.Value, Quaternion.identity) as GameObject;
        
        yield return new WaitForSeconds(DelayBeforeSpawningBomb);

        // bomb warps in
        warp.GetComponent<WarpSpawner>().WarpInItems(new GameObject[] { kamikazeBombPrefab }, true, null, delegate(IList<GameObject> spawnedItems) {
            // Only one prefab is warped in, so index 0 is the bomb.
            spawnedItems[0].GetComponent<KamikazeBombController>().explosionDetails = explosionLayout.GetComponent<KamikazeBombExplosionLayout>().explosionDetails;
        });
    }
    
    private void jailDestroyedEventHandler(GameObject oldJail, GameObject destroyedJail) {
        SceneSingleton<ScreenEffects>.SharedSceneInstance.ShowAlarmFlash();

        StartCoroutine(spawnKamikazeBomb());
        
        StartCoroutine(
            JailController.ConvertJailedMacGuffinsToCollectibleMacGuffins(jail, macGuffinPrefab, 
                                                                          MacGuffinAwardDelayRange.RandomValue(),
                                                                          delegate() {
                                                                              AwardMacGuffins(totalNumberOfMacGuffins);
                                                                          })
        );

            // remove event, forget about current jail, and set up alarm on destroyed jail
        jail.GetComponent<JailController>().JailDestroyedEvent -= jailDestroyedEventHandler;
        jail = null;
        destroyedJail.GetComponent<DestroyedJailController>().isAlarm = true;
    }
}
