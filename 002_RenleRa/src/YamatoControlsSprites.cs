/*
 * Drives a control station's button and fluid visuals from the state of the Yamato module it
 * currently controls. The event handler, registered only while enabled, swaps materials and
 * records the timer length for the new state. Update then scales the fluid holder's height from
 * that timer each frame.
 */
using UnityEngine;

public class YamatoControlsSprites : MonoBehaviour
{
    public GameObject controlsPlane; // buttons
    public Material controlsReadyMat;
    public Material controlsReadySingleMat;
    public Material controlsPressedMat;
    public Material controlsPressedSingleMat;

    public GameObject fluidHolder; //juice
    public GameObject fluid;
    public Material fluidChargedMat;
    public Material fluidDeadMat;

    private YamatoState currentState;
    private float timer;
    private float timerLength;
    private ControlStation controlStation;

    private void OnEnable()
    {
        EventManager.SharedInstance.AddListener<YamatoStateChangedEvent>(yamatoStateChangedEventHandler);
    }

    private void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<YamatoStateChangedEvent>(yamatoStateChangedEventHandler);
    }

    private void Awake()
    {
        controlStation = GetComponent<ControlStation>();
    }

    private void Update()
    {
        float juiceLevel = 1;

        if (currentState == YamatoState.Ready)
        {
            juiceLevel = 1;
        }
        else if (currentState == YamatoState.Firing)
        {
            // Drains from full during firing: with timerLength 4 and timer 1, the level is 0.75.
            // The level is computed before timer advances, so it trails by one frame.
            juiceLevel = 1 - (timer / timerLength);
            timer += Time.deltaTime;
        }
        else if (currentState == YamatoState.Cooldown)
        {
            // Refills from empty during cooldown, the reverse of firing; Clamp below holds it at 1
            // once timer passes timerLength.
            juiceLevel = timer / timerLength;
            timer += Time.deltaTime;
        }

        juiceLevel = Mathf.Clamp(juiceLevel, 0, 1);

        fluidHolder.transform.localScale = new Vector3(fluidHolder.transform.localScale.x, juiceLevel, fluidHolder.transform.localScale.z);
    }

    private void yamatoStateChangedEventHandler(YamatoStateChangedEvent e)
    {
        // Events from other modules are ignored, so only the station's current module changes the
        // display.
        if (e.yamatoModule != controlStation.currentModule)
        {
            return;
        }

        if (e.newState == YamatoState.Cooldown)
        {
            fluid.GetComponent<Renderer>().material = fluidDeadMat;
            // upgraded picks between the two pressed materials; the Ready branch makes the same
            // choice between the ready materials.
            controlsPlane.GetComponent<Renderer>().material = controlStation.upgraded ? controlsPressedMat : controlsPressedSingleMat;

            timerLength = e.yamatoModule.GetComponent<YamatoModuleController>().cooldownTimer.TimerDuration;
        }
        else if (e.newState == YamatoState.Ready)
        {
            fluid.GetComponent<Renderer>().material = fluidChargedMat;
            controlsPlane.GetComponent<Renderer>().material = controlStation.upgraded ? controlsReadyMat : controlsReadySingleMat;
        }
        else if (e.newState == YamatoState.Firing)
        {
            fluid.GetComponent<Renderer>().material = fluidDeadMat;
            controlsPlane.GetComponent<Renderer>().material = controlStation.upgraded ? controlsPressedMat : controlsPressedSingleMat;
            
            timerLength = e.yamatoModule.GetComponent<YamatoModuleController>().fireTimer.TimerDuration;
        }

        // Reset on every accepted event. In Ready the old timerLength stays, but Update does not
        // read it in that state.
        timer = 0;
        currentState = e.newState;
    }
}
