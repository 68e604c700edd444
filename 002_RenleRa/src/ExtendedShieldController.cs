/*
 * Counts live shield extenders from global created and destroyed events and says whether another
 * may be made. Each event adds or removes one, whichever extender raised it, so the count covers
 * all extenders announced while this component is enabled. The first time the count reaches the
 * achievement's cell number, the achievement is unlocked for all players, and this instance never
 * unlocks it again.
 */
using UnityEngine;

public class DontCreateShieldExtender : MonoBehaviour
{
}

public class ExtendedShieldController : MonoBehaviour
{
    private bool achievementTriggered;
    
    public int maxNumberOfExtenders;
    
    public int shieldExtenderCount{ get; private set; }
    /// <summary>
    /// Turns false once the count reaches maxNumberOfExtenders.
    /// </summary>
    public bool canCreateExtenders
    {
        get { return shieldExtenderCount < maxNumberOfExtenders; }
    }
    
    
    void OnEnable()
    {
        EventManager.SharedInstance.AddListener<ShieldExtenderController.ShieldExtenderCreatedEvent>(shieldExtenderCreatedEventHandler);
        EventManager.SharedInstance.AddListener<ShieldExtenderController.ShieldExtenderDestroyedEvent>(shieldExtenderDestroyedEventHandler);
    }
    
    
    void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<ShieldExtenderController.ShieldExtenderCreatedEvent>(shieldExtenderCreatedEventHandler);
        EventManager.SharedInstance.RemoveListener<ShieldExtenderController.ShieldExtenderDestroyedEvent>(shieldExtenderDestroyedEventHandler);
    }
    
    
    private void shieldExtenderCreatedEventHandler (ShieldExtenderController.ShieldExtenderCreatedEvent e)
    {
        shieldExtenderCount += 1;

        if (!achievementTriggered && shieldExtenderCount >= AchievementConstants.NumberOfMetalBeamShieldCells)
        {
            AchievementManager.UnlockAchievement(AchievementID.HaveXCellsOnMetalBeamShield, PlayerNumber.PlayerAll);
            achievementTriggered = true;
        }
    }
    
    
    private void shieldExtenderDestroyedEventHandler (ShieldExtenderController.ShieldExtenderDestroyedEvent e)
    {
        shieldExtenderCount -= 1;
    }
}
