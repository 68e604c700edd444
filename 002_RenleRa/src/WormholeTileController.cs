/*
 * Runs a wormhole tile from start to finish. Start prepares hidden, shrunk outro walls and creates
 * the wormhole. An EngineVulnerable powerup starts the sequence: the wormhole begins travelling,
 * the intro walls grow and are removed, and then the WaveEncounterController waves and a progress
 * bar start. When all waves are done, five jails warp in around the ship. Once all five are
 * destroyed, the wormhole stops travelling and the outro walls ease in and become solid. An
 * overridden engine crystal grouping is then restored and the level's warp exit is created. Each
 * step is a coroutine reached through events or waits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WormholeTileController : MonoBehaviour
{
    public Transform introWallsParent;
    public Transform outroWallsParent;
    public Transform[] jailSpawnPoints;
    public Collider[] wormholeBoundingColliders;
    public GameObject wormholePrefab;
    public GameObject jailPrefab;
    public GameObject warpPrefab;
    public GameObject macGuffinPrefab;
    public GameObject waveProgressBarPrefab;
    public GameObject warpExitPlaceholderPlane;
    public GameObject cameraFocusRegion;
    public GameObject wormholeFinishedEffectsPrefab;
    /// <summary>
    /// Seconds after the last wave completes before the first end-of-warp jail appears.
    /// </summary>
    public float delayBeforeWarpingInFinalJails = 3f;

    private GameObject wormhole;
        
    /// <summary>
    /// Authored outro wall scale; scaleInOutroWalls eases the walls back to it.
    /// </summary>
    private Vector3 cachedOutroWallsScale;
    private GameObject waveProgressBar;
    /// <summary>
    /// Counts end-of-warp jails destroyed; reaching NumberOfEndOfWarpJails ends the sequence.
    /// </summary>
    private int numberOfEndOfWarpJailsDestroyed = 0;

    private static readonly float ScaleWallsOutDuration = 1.6f;
    private static readonly float ScaleWallsInDuration = 4f;
    private static readonly float ScaleOutIntroWallsFinalScaleFactor = 6f;
    private static readonly float DelayBeforeStartingWarp = 1.8f;
    private static readonly float DelayBeforeSpawningFirstWave = 12f;
    private static readonly float DelayBeforeEndingWarp = 5.2f;
    private static readonly float ScaleInOutroWallsInitialScaleFactor = 0.01f;
	/// <summary>
	/// Applied to the outro walls only while they scale in, and subtracted again afterwards.
	/// </summary>
	private static readonly Vector3 WarpInZOffset = Vector3.forward * -10f;
    private static readonly float JailRadius = 30f;
    private static readonly float DelayBetweenJails = 0.5f;
    private static readonly int NumberOfEndOfWarpJails = 5;

    /// <summary>
    /// Raised at the start of startWormholeSequence, before any delay.
    /// </summary>
    public event Action WormholeSequenceStartedEvent;
	
    // Use this for initialization
    void Start()
    {
        // The scale must be cached here, before the next line shrinks it, or the later ease-in
        // would target the shrunken size.
        this.cachedOutroWallsScale = this.outroWallsParent.localScale;

        // Setup Initial Scale Out
        this.outroWallsParent.localScale = (this.cachedOutroWallsScale.XY() * WormholeTileController.ScaleInOutroWallsInitialScaleFactor + Vector3.forward * this.cachedOutroWallsScale.z);
        
        // Close outro walls
        Collider[] wallColliders = this.outroWallsParent.GetComponentsInChildren<Collider>();

        // Colliders stay off and the walls stay hidden until scaleInOutroWalls re-enables both
        // after easing in.
        foreach (Collider wallCollider in wallColliders)
        {
            wallCollider.enabled = false;
        }
        
        this.outroWallsParent.gameObject.SetActive(false);

        // Create Wormhole
        this.wormhole = GameObject.Instantiate(this.wormholePrefab, this.transform.position, Quaternion.identity) as GameObject;
    }

    void OnEnable()
    {
        EventManager.SharedInstance.AddListener<ShipAcquiredPowerupEvent>(this.shipAcquiredPowerupEventHandler);
        this.GetComponent<WaveEncounterController>().WaveWillSpawnEvent += this.waveWillSpawnEventHandler;
        this.GetComponent<WaveEncounterController>().AllWavesCompletedEvent += this.allWavesCompletedEventHandler;
    }

    void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<ShipAcquiredPowerupEvent>(this.shipAcquiredPowerupEventHandler);
        this.GetComponent<WaveEncounterController>().WaveWillSpawnEvent -= this.waveWillSpawnEventHandler;
        this.GetComponent<WaveEncounterController>().AllWavesCompletedEvent -= this.allWavesCompletedEventHandler;
    }

    private IEnumerator startWormholeSequence()
    {
        if (this.WormholeSequenceStartedEvent != null)
        {
            WormholeSequenceStartedEvent();

        }

        // Timeline: the event fires at 0 s, the wormhole starts travelling and the intro walls
        // start opening at 1.8 s, and the first wave spawns at 13.8 s.
        yield return new WaitForSeconds(WormholeTileController.DelayBeforeStartingWarp);

        this.wormhole.GetComponent<WormholeController>().centeringForceEnabled = true;
        this.wormhole.GetComponent<WormholeController>().travelling = true;
        this.StartCoroutine(this.scaleOutIntroWalls());

        yield return new WaitForSeconds(WormholeTileController.DelayBeforeSpawningFirstWave);

        // Setup wave encounter
        WaveEncounterController waveEncounterController = this.GetComponent<WaveEncounterController>();
        // The controller is set up and its first wave spawned before the progress bar is created
        // and handed the same controller, its wave count and its auto-spawn delay.
        waveEncounterController.Setup(0);
        waveEncounterController.SpawnWave();

        // Wave progress bar
        this.waveProgressBar = GameObject.Instantiate(this.waveProgressBarPrefab, this.waveProgressBarPrefab.transform.position, this.waveProgressBarPrefab.transform.rotation) as GameObject;
        WaveProgressBarController waveProgressBarController = this.waveProgressBar.GetComponent<WaveProgressBarController>();
        waveProgressBarController.waveEncounterController = waveEncounterController;
        waveProgressBarController.StartWaveProgressBar(waveEncounterController.numberOfWaves, waveEncounterController.timerDelayBetweenAutospawningWaves);
    }

    private IEnumerator scaleOutIntroWalls()
    {
        Vector3 introWallsInitialScale = this.introWallsParent.localScale;
        // The intro walls grow toward six times their current scale while the wormhole starts
        // moving.
        Vector3 introWallsFinalScale = introWallsInitialScale * WormholeTileController.ScaleOutIntroWallsFinalScaleFactor;

        float elapsedTime = 0f;

        while (elapsedTime < WormholeTileController.ScaleWallsOutDuration)
        {
            yield return null;

            elapsedTime += Time.deltaTime;

            this.introWallsParent.localScale = MathUtilities.Ease(
                introWallsInitialScale,
                introWallsFinalScale,
                elapsedTime, WormholeTileController.ScaleWallsInDuration,
                true,
                MathUtilities.EaseInOutCubic);
        }

        // Remove camera target
        GameObject cameraTargetObject = GameObject.FindWithTag("CameraTarget");

        // The focus region is unregistered only if it is active and still registered, so an absent
        // registration is left alone.
        if (cameraTargetObject != null && this.cameraFocusRegion.activeSelf)
        {
            CameraTarget cameraTarget = cameraTargetObject.GetComponent<CameraTarget>();

            if (cameraTarget.IsCameraFocusTargetRegistered(this.cameraFocusRegion))
            {
                cameraTarget.UnregisterCameraFocusTarget(this.cameraFocusRegion);
            }
        }

        // The intro walls are destroyed rather than hidden once the camera no longer focuses on
        // them.
        GameObject.Destroy(this.introWallsParent.gameObject);
    }

    private void checkOnEnemies()
    {

        if (this.wormholeBoundingColliders.Length == 0)
        {
            return;
        }

        WaveEncounterController waveEncounterController = this.GetComponent<WaveEncounterController>();

        // remove any enemies outside the warp
        IList<GameObject> activeItems = waveEncounterController.ActiveItems();
        foreach (GameObject enemy in activeItems)
        {
            if (this.wormholeBoundingColliders.Contains(enemy.transform.position) == false)
            {
                HealthAndDamageNew healthAndDamage = enemy.GetComponent<HealthAndDamageNew>();
                healthAndDamage.ForceDamage(healthAndDamage.health, null);
            }
        }
    }    

    private IEnumerator warpInJails()
    {
        yield return new WaitForSeconds(this.delayBeforeWarpingInFinalJails);

        GameObject ship = GameObject.FindWithTag("Ship");

        // If the ship is missing or inactive when the delay ends, no jails are spawned.
        if (ship.NotNullAndActive())
        {
            Vector3 shipPosition = ship.GetComponent<Transform>().position;

            for (int i = 0; i < WormholeTileController.NumberOfEndOfWarpJails; i++)
            {
                // Each jail starts 30 units straight above the ship and is rotated about Z by i
                // times 72 degrees, giving 0, 72, 144, 216 and 288, with the jails spawned 0.5 s
                // apart. shipPosition is read once, so all five jails surround where the ship was
                // when the delay ended.
                Vector3 position = shipPosition + Vector3.up * WormholeTileController.JailRadius;
                position = MathUtilities.RotatePointAroundPivot(position, shipPosition, Vector3.forward * i * 360 / WormholeTileController.NumberOfEndOfWarpJails);

                GameObject warp = GameObject.Instantiate(
                this.warpPrefab,
                position,
                Quaternion.identity) as GameObject;

                // Each jail holds one friend and reports its destruction to
                // jailDestroyedEventHandler.
                warp.GetComponent<WarpSpawner>().WarpInItems(new GameObject[] { this.jailPrefab }, true, 
                    jail => {
                    jail.GetComponent<JailController>().JailDestroyedEvent += this.jailDestroyedEventHandler;
                    jail.GetComponent<JailController>().SpawnFriends(1, GameObject.FindWithTag("LevelDetails").GetComponent<ThemeController>().friendMaterial);
                });

                yield return new WaitForSeconds(WormholeTileController.DelayBetweenJails);
            }
        }
    }

    private IEnumerator endWormholeSequence()
    {
        // Effects spawn at the tile's position with the wormhole's current rotation, 5.2 s before
        // the wormhole stops travelling.
        Instantiate(
            this.wormholeFinishedEffectsPrefab,
            this.GetComponent<Transform>().position,
            this.wormhole.GetComponent<Transform>().rotation);
        
        yield return new WaitForSeconds(WormholeTileController.DelayBeforeEndingWarp);
        
        this.wormhole.GetComponent<WormholeController>().travelling = false;
        
        // Yielding on the nested coroutine keeps the centering force on until the outro walls have
        // fully scaled in.
        yield return this.StartCoroutine(this.scaleInOutroWalls());
        
        this.wormhole.GetComponent<WormholeController>().centeringForceEnabled = false;
    }

    private IEnumerator scaleInOutroWalls()
    {
        // Make walls appear
        this.outroWallsParent.gameObject.SetActive(true);

        Vector3 outroWallsFinalScale = this.cachedOutroWallsScale;
        // Starts from the walls' current scale, which Start set to the shrunken one.
        Vector3 outroWallsInitialScale = this.outroWallsParent.localScale;

        float elapsedTime = 0f;
		
		// The walls are offset along Z while they scale, so the same offset is subtracted once
		// scaling ends.
		this.outroWallsParent.position += WormholeTileController.WarpInZOffset;
        GameObject.Destroy(this.waveProgressBar);
        while (elapsedTime < WormholeTileController.ScaleWallsInDuration)
        {
            yield return null;

            elapsedTime += Time.deltaTime;
            this.outroWallsParent.localScale = MathUtilities.Ease(
                outroWallsInitialScale,
                outroWallsFinalScale,
                elapsedTime, WormholeTileController.ScaleWallsInDuration,
                true,
                MathUtilities.EaseOutCubic);
        }
		// Sets the exact final scale in case the last eased frame fell short of it.
		this.outroWallsParent.localScale = outroWallsFinalScale;
		this.outroWallsParent.position -= WormholeTileController.WarpInZOffset;
        Collider[] wallColliders = this.outroWallsParent.GetComponentsInChildren<Collider>();

        foreach (Collider collider in wallColliders)
        {
            collider.enabled = true;
        }

        GameObject ship = GameObject.FindWithTag("Ship");
        if (ship != null && ship.activeSelf)
        {
            ShipController shipController = ship.GetComponent<ShipController>();

            IList<GameObject> stations = shipController.GetControlStations(ControlID.Engine);

            foreach (GameObject station in stations)
            {
                ControlStation controlStation = station.GetComponent<ControlStation>();
                // Only the first engine station with an override grouping is restored, using the
                // grouping cached by the WormholeEngineSocketHandler on its front crystal.
                if (controlStation.currentCrystalGrouping.IsOverride())
                {
                    CrystalGrouping replacementCrystalGrouping = controlStation.currentSocketedFrontCrystal.GetComponent<WormholeEngineSocketHandler>().cachedCrystalGrouping;
                    controlStation.ForceApplyGrouping(replacementCrystalGrouping);
                    break;
                }
            }
        }

        // The level's warp exit is created only after the outro walls are solid.
        CampaignLevelController campaignLevelController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
        campaignLevelController.ManuallyCreateWarpExit();
        this.warpExitPlaceholderPlane.SetActive(false);
    }

    private void shipAcquiredPowerupEventHandler(ShipAcquiredPowerupEvent e)
    {
        if (e.powerupType == PowerupController.PowerupType.EngineVulnerable)
        {
            this.StartCoroutine(this.startWormholeSequence());
        }
    }

    private void waveWillSpawnEventHandler(int waveIndex, int totalNumberOfWaves)
    {
        // The first wave keeps the wormhole's initial rotation; each later wave randomizes it
        // before spawning.
        if (waveIndex > 0)
        {
            this.wormhole.GetComponent<WormholeController>().RandomRotation();
        }
    }

    private void allWavesCompletedEventHandler()
    {
        this.StartCoroutine(this.warpInJails());
    }

    private void jailDestroyedEventHandler(GameObject jail, GameObject destroyedJail)
    {
        // Each destroyed end-of-warp jail counts once, because the handler is removed right after;
        // the fifth starts endWormholeSequence.
        this.numberOfEndOfWarpJailsDestroyed++;
        jail.GetComponent<JailController>().JailDestroyedEvent -= this.jailDestroyedEventHandler;

        this.StartCoroutine(JailController.ConvertJailedMacGuffinsToCollectibleMacGuffins(jail, this.macGuffinPrefab, 0f));

        if (this.numberOfEndOfWarpJailsDestroyed == WormholeTileController.NumberOfEndOfWarpJails)
        {
            this.StartCoroutine(this.endWormholeSequence());
        }
    }
}
