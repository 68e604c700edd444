/*
 * Keeps a single module as a child of the station. Awake installs the default module. SetModule
 * spawns the new module in place, keeps the rotation when one Yamato module replaces another,
 * destroys the old module and hands the new controller to the Rotater when there is one.
 */
using UnityEngine;

public class StationModuleHandler : MonoBehaviour
{
    public GameObject defaultModulePrefab;
    
    public GameObject currentModule { get; private set; }
    public ModuleController currentModuleController { get; private set; }
    private Rotater rotater;

    private void Awake()
    {
        rotater = GetComponent<Rotater>();
        SetModule(defaultModulePrefab);
    }

    public void SetModule(GameObject modulePrefab)
    {
        GameObject newModule = Instantiate(modulePrefab, transform.position, transform.rotation) as GameObject;
        newModule.transform.parent = transform;
        ModuleController newModuleController = newModule.GetComponent<ModuleController>();
        // On the first call, currentModuleController is null, so this check is false and no
        // rotation is copied.
        if (this.currentModuleController is YamatoModuleController 
            && newModuleController is YamatoModuleController)
        {
            newModule.transform.rotation = currentModule.transform.rotation;
        }
        Destroy(currentModule);
        currentModule = newModule;
        this.currentModuleController = currentModule.GetComponent<ModuleController>();
        if (rotater != null)
        {
            // The Rotater is re-pointed after every swap so that it drives the current module.
            rotater.SetModuleController(currentModuleController);
        }

    }
}
