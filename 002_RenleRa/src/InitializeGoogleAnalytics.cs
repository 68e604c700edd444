/*
 * Creates an analytics object from a prefab that survives scene loads and initializes
 * StatisticsManager in Awake. It sends a launch event when a BootstrapFinishedEvent arrives, and
 * it only listens for that event while the component is enabled.
 */
using UnityEngine;

public class InitializeGoogleAnalytics : MonoBehaviour 
{
    public GameObject googleAnalyticsPrefab;

    private void OnEnable()
    {
        EventManager.SharedInstance.AddListener<BootstrapFinishedEvent>(this.bootstrapFinishedEventHandler);
    }

    private void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<BootstrapFinishedEvent>(this.bootstrapFinishedEventHandler);
    }

    private void Awake()
    {
        var googleAnalytics = GameObject.Instantiate(this.googleAnalyticsPrefab) as GameObject;
    
        DontDestroyOnLoad(googleAnalytics);
    
        StatisticsManager.Initialize();
    }

    private void bootstrapFinishedEventHandler(BootstrapFinishedEvent e)
    {
        StatisticsManager.SendLaunchEvent();
    }
}
