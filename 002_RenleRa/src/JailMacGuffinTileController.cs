/*
 * Spawns a jail at a random point, loads friends into it, and waits for its HealthAndDamageNew to
 * report death. On death, it frees the jailed mac guffins after a random 0.1 to 0.3 second delay,
 * awards all of them, and forgets the jail. OnDestroy unsubscribes only if the jail is still
 * tracked.
 */
using UnityEngine;

public class JailMacGuffinTileController : MacGuffinTileController
{
    public Transform[] jailSpawnPoints;
    
    public GameObject jailPrefab;
    public GameObject macGuffinPrefab;

    private GameObject jail;
    
    private static readonly Rangef MacGuffinAwardDelayRange = new Rangef(0.1f, 0.3f);
 
    protected override void Start() {
        // instantiate jail
        jail = Instantiate(jailPrefab, jailSpawnPoints.RandomValue().position, Quaternion.identity) as GameObject;
        
        // register with events
        jail.GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
        
        // assign tracking object
        trackingObject = jail;
    
        base.Start();
    }
    
    void OnDestroy() {
        if (jail != null) {
            jail.GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
        }
    }
    
    protected override void InternalSpawnMacGuffins(int numberOfMacGuffins) {
        base.InternalSpawnMacGuffins(numberOfMacGuffins);
        
        // load friends into jail
        GameObject levelDetails = GameObject.FindWithTag("LevelDetails");
        jail.GetComponent<JailController>().SpawnFriends(numberOfMacGuffins, levelDetails. GetComponent<ThemeController>().friendMaterial);
    }

    private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs) {
        // Once jail is nulled, this check rejects any later death event.
        if (sender == jail) {
            // keep on trucking until the mac guffins are loose
            StartCoroutine(JailController.ConvertJailedMacGuffinsToCollectibleMacGuffins(jail, macGuffinPrefab, MacGuffinAwardDelayRange.RandomValue(), 
                delegate() {
                AwardMacGuffins(totalNumberOfMacGuffins);
                }));

            // remove event and forget about current jail
            jail.GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
            jail = null;
        }
    }

}
