/*
 * Sends gameplay analytics events through the analytics tracker. SendLaunchEvent can be called at
 * any time, but level start, death, warp-out and character selection are reported only after
 * Initialize has registered listeners on the shared event manager. Level events share one builder
 * that fills in level, ship, player count, difficulty and platform dimensions; each handler then
 * adds its action and any extra dimensions or the time metric. The level handlers locate the
 * campaign level object by tag, so that object has to exist when those events fire.
 */
using UnityEngine;

public static class StatisticsManager
{
    /// <summary>
    /// Slot numbers for custom dimensions in the analytics property; the custom metric index below
    /// is numbered on its own.
    /// </summary>
    private static readonly int LevelCustomDimensionIndex = 1;
    private static readonly int ShipCustomDimensionIndex = 2;
    private static readonly int NumberOfPlayersCustomDimensionIndex = 3;
    private static readonly int DifficultyCustomDimensionIndex = 4;
    private static readonly int PlatformCustomDimensionIndex = 5;
    private static readonly int GameLanguageCustomDimensionIndex = 6;
    private static readonly int RuntimePlatformCustomDimensionIndex = 7;
    private static readonly int MacGuffinsCollectedCustomDimensionIndex = 8;
    private static readonly int NumberOfCrystalsCustomDimensionIndex = 9;

    private static readonly int TimeSpentInLevelCustomMetricIndex = 3;

    private static void initialize()
    {
        EventManager.SharedInstance.AddListener<LevelLoadedEvent>(levelLoadedEventHandler);
        EventManager.SharedInstance.AddListener<ShipWillDestroyEvent>(shipWillDestroyEventHandler);
        EventManager.SharedInstance.AddListener<WarpEvent>(warpEventHandler);
        EventManager.SharedInstance.AddListener<CharacterSkinsSelectedEvent>(characterSkinsSelectedEventHandler);
    }

    private static void trackEvent(EventHitBuilder eventHitBuilder)
    {
        // Every hit passes through here, so each event goes to the same tracker instance.
        GoogleAnalyticsV3.getInstance().LogEvent(eventHitBuilder);
    }

    public static void SendLaunchEvent()
    {
        EventHitBuilder eventHitBuilder = new EventHitBuilder();
        eventHitBuilder.SetEventCategory("Launch");
        eventHitBuilder.SetEventAction("Launch");
        eventHitBuilder.SetCustomDimension(GameLanguageCustomDimensionIndex, Localizer.SharedInstance.currentLanguage.systemLanguage.ToString());
        // A fixed store label goes in one slot, and the engine's runtime platform name goes in
        // another.
        eventHitBuilder.SetCustomDimension(PlatformCustomDimensionIndex, "Steam");
        eventHitBuilder.SetCustomDimension(RuntimePlatformCustomDimensionIndex, Application.platform.ToString());
        trackEvent(eventHitBuilder);
    }

    /// <summary>
    /// Leaves the event action unset; each caller sets Start, Die or End.
    /// </summary>
    private static EventHitBuilder generateLevelEventHitBuilder(CampaignLaunchOptions launchOptions, int currentLevelNumber)
    {
        EventHitBuilder eventHitBuilder = new EventHitBuilder();
        eventHitBuilder.SetEventCategory("Level");
        // Joins the world prefix and level number with no separator: prefix "Orion" and level 3
        // give "Orion3".
        eventHitBuilder.SetCustomDimension(LevelCustomDimensionIndex, launchOptions.world.prefix + currentLevelNumber);
        eventHitBuilder.SetCustomDimension(ShipCustomDimensionIndex, launchOptions.ship.id);
        // Any game mode other than two-player is reported as "1".
        eventHitBuilder.SetCustomDimension(NumberOfPlayersCustomDimensionIndex, GameStateManager.SharedInstance.currentGameMode == GameMode.Mode2P ? "2" : "1");
        // Any difficulty other than Normal is reported as "Easy".
        eventHitBuilder.SetCustomDimension(DifficultyCustomDimensionIndex, launchOptions.difficulty == GameDifficulty.Normal ? "Normal" : "Easy");
        eventHitBuilder.SetCustomDimension(PlatformCustomDimensionIndex, "Steam");
        eventHitBuilder.SetCustomDimension(RuntimePlatformCustomDimensionIndex, Application.platform.ToString());

        return eventHitBuilder;
    }

    private static void sendCharacterSkinEvent(PlayerNumber playerNumber, PlayerSkin skin)
    {
        // Empty player slots have no skin, so they send nothing.
        if (skin == null)
        {
            return;
        }

        EventHitBuilder eventHitBuilder = new EventHitBuilder();
        eventHitBuilder.SetEventCategory("CharacterSelected");
        eventHitBuilder.SetEventAction(playerNumber.ToString());
        eventHitBuilder.SetEventLabel(skin.nameKey);
        eventHitBuilder.SetCustomDimension(GameLanguageCustomDimensionIndex, Localizer.SharedInstance.currentLanguage.systemLanguage.ToString());
        eventHitBuilder.SetCustomDimension(PlatformCustomDimensionIndex, "Steam");
        eventHitBuilder.SetCustomDimension(RuntimePlatformCustomDimensionIndex, Application.platform.ToString());

        trackEvent(eventHitBuilder);
    }

    #region Event Handlers

    private static void levelLoadedEventHandler(LevelLoadedEvent e)
    {
        CampaignLevelController clc = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();

        EventHitBuilder eventHitBuilder = generateLevelEventHitBuilder(clc.launchOptions, clc.currentLevelNumber);
        eventHitBuilder.SetEventAction("Start");

        trackEvent(eventHitBuilder);
    }

    private static void shipWillDestroyEventHandler(ShipWillDestroyEvent e)
    {
        CampaignLevelController clc = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();

        EventHitBuilder eventHitBuilder = generateLevelEventHitBuilder(clc.launchOptions, clc.currentLevelNumber);
        eventHitBuilder.SetEventAction("Die");
        eventHitBuilder.SetCustomDimension(MacGuffinsCollectedCustomDimensionIndex, clc.numberOfMacGuffinsAcquired.ToString());
        GameObject shipGameObject = GameObject.FindWithTag("Ship");
        // The crystal count is added only while the ship is present and active; otherwise the
        // dimension is left unset.
        if (shipGameObject.NotNullAndActive())
        {
            ShipController sc = shipGameObject.GetComponent<ShipController>();
            int numberOfCrystals = sc.NumberOfSocketedCrystals() + sc.NumberOfUnsocketedCrystals() + sc.NumberOfCrystalPresents();
            eventHitBuilder.SetCustomDimension(NumberOfCrystalsCustomDimensionIndex, numberOfCrystals.ToString());
        }
        // Seconds since the level loaded, sent as text.
        eventHitBuilder.SetCustomMetric(TimeSpentInLevelCustomMetricIndex, Time.timeSinceLevelLoad.ToString());

        trackEvent(eventHitBuilder);
    }

    private static void warpEventHandler(WarpEvent e)
    {
        // Only the will-warp-out phase counts as ending a level; other warp types are ignored.
        if (e.type == WarpEvent.Type.WillWarpOut)
        {
            CampaignLevelController clc = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();

            EventHitBuilder eventHitBuilder = generateLevelEventHitBuilder(clc.launchOptions, clc.currentLevelNumber);
            eventHitBuilder.SetEventAction("End");
            eventHitBuilder.SetCustomDimension(MacGuffinsCollectedCustomDimensionIndex, clc.numberOfMacGuffinsAcquired.ToString());
            GameObject shipGameObject = GameObject.FindWithTag("Ship");
            if (shipGameObject.NotNullAndActive())
            {
                ShipController sc = shipGameObject.GetComponent<ShipController>();
                int numberOfCrystals = sc.NumberOfSocketedCrystals() + sc.NumberOfUnsocketedCrystals() + sc.NumberOfCrystalPresents();
                eventHitBuilder.SetCustomDimension(NumberOfCrystalsCustomDimensionIndex, numberOfCrystals.ToString());
            }
            eventHitBuilder.SetCustomMetric(TimeSpentInLevelCustomMetricIndex, Time.timeSinceLevelLoad.ToString());

            trackEvent(eventHitBuilder);
        }
    }

    /// <summary>
    /// Each of the four players is reported as a separate event.
    /// </summary>
    private static void characterSkinsSelectedEventHandler(CharacterSkinsSelectedEvent e)
    {
        sendCharacterSkinEvent(PlayerNumber.Player1, e.player1Skin);
        sendCharacterSkinEvent(PlayerNumber.Player2, e.player2Skin);
        sendCharacterSkinEvent(PlayerNumber.Player3, e.player3Skin);
        sendCharacterSkinEvent(PlayerNumber.Player4, e.player4Skin);
    }

    #endregion

    #region Externally Available Methods

    public static void Initialize()
    {
        initialize();
    }

    #endregion
}
