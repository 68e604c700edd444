/*
 * Spawns suns that cross a disc around this object while a range of waves is active. On the
 * activateOnWaveIndex wave, spawnTimer starts calling spawnSun. spawnSun places a sun at a random
 * disc offset and aims it through the centre toward the far side with a sideways jitter. Each sun
 * is tracked in spawnedSuns until it reports its own destruction. On the deactivate wave, or when
 * all waves complete, spawning stops and every tracked sun is sent flying away.
 */
using UnityEngine;
using System.Collections.Generic;

public class SunStormController : MonoBehaviour
{
    public GameObject sunPrefab;
    public float spawnRadius;
    public CoroutineTimer spawnTimer;
    public Rangef sunSpeedRange;
    public Rangef sunTargetPositionOffset;
    public int activateOnWaveIndex;
    public int deactiateOnWaveIndex;
    
    private Transform selfTransform;
    private List< GameObject > spawnedSuns = new List< GameObject >();
    
    private void OnEnable ()
    {
        // Requires a WaveEncounterController on the same object; its events drive starting and
        // stopping.
        GetComponent< WaveEncounterController >().WaveWillSpawnEvent += waveWillSpawnEventHandler;
        GetComponent< WaveEncounterController >().AllWavesCompletedEvent += allWavesCompletedEventHandler;
    }
    
    private void OnDisable ()
    {
        GetComponent< WaveEncounterController >().WaveWillSpawnEvent -= waveWillSpawnEventHandler;
        GetComponent< WaveEncounterController >().AllWavesCompletedEvent -= allWavesCompletedEventHandler;
    }
    
    private void Awake ()
    {
        selfTransform = GetComponent< Transform >();
    }
    
    private void OnDrawGizmos ()
    {
        if( Camera.current == Camera.main )
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere( GetComponent< Transform >().position, spawnRadius );
        }
    }
    
    private void spawnSun ()
    {
        GameObject newSun = Instantiate
        (
            sunPrefab, 
            selfTransform.position + MathUtilities.RandomOnUnitDisc() * spawnRadius,
            Quaternion.identity
        ) as GameObject;
        
        SunStormSunController sunController = newSun.GetComponent< SunStormSunController >();
        sunController.speed = sunSpeedRange.RandomValue();
        Vector3 toOriginVector = ( selfTransform.position - newSun.GetComponent< Transform >().position );
        Vector3 offsetVector = Vector3.Cross( toOriginVector, Vector3.forward ).normalized;
        // The target mirrors the spawn point through the centre, then shifts along the
        // perpendicular: a spawn at (10,0,0) around the origin gives toOriginVector (-10,0,0),
        // offsetVector (0,1,0) and a target of (-10,k,0), where k is the signed random offset.
        Vector3 targetPosition = ( selfTransform.position + toOriginVector ) +
            offsetVector * MathUtilities.RandomPositiveNegative() * sunTargetPositionOffset.RandomValue();
        // Left unnormalized, because the sun normalizes it each step.
        sunController.direction = targetPosition - newSun.GetComponent< Transform >().position;
            
        sunController.SunWillBeDestroyedEvent += sunWillBeDestroyedEventHandler;
        
        spawnedSuns.Add( newSun );
    }
    
    private void waveWillSpawnEventHandler ( int waveIndex, int totalNumberOfWaves )
    {
        if( waveIndex == activateOnWaveIndex )
        {
            spawnTimer.Start( gameObject, spawnSun );
        }
        
        // Checked after the start test, so equal indices start spawning and then stop it at once.
        if( waveIndex == deactiateOnWaveIndex )
        {
            stopSpawning();
        }
    }
    
    private void sunWillBeDestroyedEventHandler ( GameObject sun )
    {
        sun.GetComponent< SunStormSunController >().SunWillBeDestroyedEvent -= sunWillBeDestroyedEventHandler;
        spawnedSuns.Remove( sun );
    }
    
    private void allWavesCompletedEventHandler ()
    {
        stopSpawning();
    }
    
    private void stopSpawning ()
    {
        if( spawnTimer.Running )
        {
            spawnTimer.Stop();
        }
        
        foreach ( GameObject sun in spawnedSuns )
        {
            SunStormSunController sunController = sun.GetComponent< SunStormSunController >();
            // Unsubscribing first keeps a flown-away sun's later destruction from touching the
            // list, which is cleared below.
            sunController.SunWillBeDestroyedEvent -= sunWillBeDestroyedEventHandler;
            sunController.FlyAway( selfTransform.position );
        }
        
        spawnedSuns.Clear();
    }
}
