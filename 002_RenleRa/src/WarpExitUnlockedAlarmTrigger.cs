/*
 * On WarpUnlockSequenceFinishedEvent, while enabled, shows the scene's alarm flash and starts an
 * earthquake camera shake. It inherits from DialogTrigger but does not call TriggerDialog.
 */
using UnityEngine;

public class WarpExitUnlockedAlarmTrigger : DialogTrigger
{
    private void OnEnable()
    {
        EventManager.SharedInstance.AddListener<WarpUnlockSequenceFinishedEvent>(warpUnlockSequenceFinishedEventHandler);
    }

    private void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<WarpUnlockSequenceFinishedEvent>(warpUnlockSequenceFinishedEventHandler);
    }
    
    private void warpUnlockSequenceFinishedEventHandler(WarpUnlockSequenceFinishedEvent e)
    {
        SceneSingleton<ScreenEffects>.SharedSceneInstance.ShowAlarmFlash();
        
        // An object tagged CameraShaker, with a CameraShakerController, must exist when the event
        // fires.
        GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>().ShakeCameraAnimation(CameraShakeAnimationType.Earthquake);
    }
}
