using UnityEngine;

/// <summary>
/// Swaps the ship to green when the crystal is socketed in
/// </summary>
public class WormholeEngineSocketHandler : MonoBehaviour, IOverrideCrystalSocketHandler
{
    //In inspector
    public Material wormholeEngineControlsMaterial;
    public Material wormholeEngineWheelMaterial;
    public GameObject engineModulePrefab;
    public GameObject transitionSparklesPrefab;
    public GameObject audioUnsocketPrefab;

    public GameObject modulePrefab { get { return engineModulePrefab; } }
    public CrystalGrouping cachedCrystalGrouping { get; private set; }

    //Private
    private Material cachedEngineControlsMaterial;
    private Material cachedEngineWheelMaterial;

    public void CrystalWillSocket(ControlStation controlStation)
    {
        // Cached so the grouping in place when this crystal socketed can be read later.
        cachedCrystalGrouping = controlStation.currentCrystalGrouping;

        //Change the current module to be a wormhole engine
        //Given the availability of materials, we are simply setting the engine of the wormhole to be the material of the ship.
        engineModulePrefab.GetComponent<EngineModuleController>().enginePlane.GetComponent<Renderer>().material = controlStation.currentModule.GetComponent<EngineModuleController>().enginePlane.GetComponent<Renderer>().material;

        //Change the control screen to be green
        cachedEngineControlsMaterial = controlStation.controlsPlane.GetComponent<Renderer>().material;

        controlStation.controlsPlane.GetComponent<Renderer>().material = wormholeEngineControlsMaterial;
        Transform wheelTransform = controlStation.controlsPlane.transform.FindChild("SteeringWheel");
        cachedEngineWheelMaterial = wheelTransform.GetComponent<Renderer>().material;
        wheelTransform.GetComponent<Renderer>().material = wormholeEngineWheelMaterial;

        //Create transition sparkles
        GameObject transitionSparkles = Instantiate(transitionSparklesPrefab, controlStation.controlsPlane.transform.position, Quaternion.identity) as GameObject;
        transitionSparkles.transform.parent = controlStation.controlsPlane.transform;
    }

    public void CrystalWillUnsocket(ControlStation controlStation)
    {
        controlStation.controlsPlane.GetComponent<Renderer>().material = cachedEngineControlsMaterial;
        controlStation.controlsPlane.transform.FindChild("SteeringWheel").GetComponent<Renderer>().material = cachedEngineWheelMaterial;

        GameObject transitionSparkles = Instantiate(transitionSparklesPrefab, controlStation.controlsPlane.transform.position, Quaternion.identity) as GameObject;
        transitionSparkles.transform.parent = controlStation.controlsPlane.transform;

        GameObject engine = controlStation.currentModule;
        // Sparkles placed 14 units along the engine's up axis, with no parent, so they outlast the
        // engine module.
        Instantiate(transitionSparklesPrefab, engine.transform.position + engine.transform.up * 14, engine.transform.rotation);
        Instantiate(audioUnsocketPrefab, engine.transform.position, Quaternion.identity);
    }
}
