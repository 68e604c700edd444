/*
 * Gathers every Steam statistic name the game uses into one static table and builds a single
 * shared SteamStatistics store from it. The nested name class holds one string per statistic and
 * sorts the names into four arrays by kind: flags, triggers, integers and floats. SteamConstants
 * passes those arrays, in that order, to the SteamStatistics constructor. The constructor creates
 * one value object per name and indexes the trigger, integer and float names for lookup. Other
 * code reads and writes statistics through SteamConstants.Statistics by these same strings, so a
 * name is found only if it sits in the array for its kind.
 */
using Steamworks;



public static class SteamConstants
{
    /// <summary>
    /// Held as a Steamworks AppId_t so it can be passed straight to Steamworks calls that take that
    /// type; nothing in this table reads it.
    /// </summary>
    public static readonly AppId_t AppID = new AppId_t(0);
    
    /// <summary>
    /// Built once, when SteamConstants is first used. Reading the StatisticsNames arrays runs that
    /// class's own initializer first, so they are filled by then. The argument order must match the
    /// constructor's flag, trigger, integer, float order; all four are plain string arrays, so a
    /// swap would compile but store names under the wrong kind. A name repeated within the trigger,
    /// integer or float array makes the constructor's Dictionary.Add throw, which surfaces as a
    /// TypeInitializationException on first use of SteamConstants.
    /// </summary>
    public static readonly SteamStatistics Statistics = new SteamStatistics(
        StatisticsNames.FlagNames,
        StatisticsNames.TriggerNames,
        StatisticsNames.IntegerNames,
        StatisticsNames.FloatNames
    );
    
    /// <summary>
    /// Static fields here are initialized top to bottom, so the name strings must stay declared
    /// above the four arrays that list them. An array moved above a name it uses would hold null in
    /// that slot. For a trigger, integer or float, that null then fails as a dictionary key in
    /// SteamStatistics.
    /// </summary>
    public static class StatisticsNames {
        // Steam playtime stats
        public static readonly string NumberOfLaunches = "NumberOfLaunches";
        
        // note: these are tied to the OrionMacGuffins pickups. 
        public static readonly string MacGuffinsCollected0 = "MacGuffinsCollected0";
        public static readonly string MacGuffinsCollected1 = "MacGuffinsCollected1";
        public static readonly string MacGuffinsCollected2 = "MacGuffinsCollected2";
        public static readonly string MacGuffinsCollected3 = "MacGuffinsCollected3";
        public static readonly string MacGuffinsCollected4 = "MacGuffinsCollected4";
        public static readonly string MacGuffinsCollected5 = "MacGuffinsCollected5";
        public static readonly string MacGuffinsCollected6 = "MacGuffinsCollected6";
        public static readonly string MacGuffinsCollected7 = "MacGuffinsCollected7";
        public static readonly string MacGuffinsCollected8 = "MacGuffinsCollected8";
        public static readonly string MacGuffinsCollected9 = "MacGuffinsCollected9";
        public static readonly string MacGuffinsCollected10 = "MacGuffinsCollected10";
        
        /// <summary>
        /// Listed only in FlagNames, so SteamStatistics wraps it in a Flag whose value is fixed at
        /// 1 and never enters a lookup map. ContainsStatistic returns false for it, and the getters
        /// and setters throw KeyNotFoundException if given this name.
        /// </summary>
        public static readonly string HasLaunchedGame = "HasLaunchedGame";
        
        /// <summary>
        /// The one float statistic; AddToFloat accumulates into it and ResetAll sets it back to 0.
        /// </summary>
        public static readonly string TimeSpentInLevel = "TimeSpentInLevel";
        
        /// <summary>
        /// These nineteen names, from 10 minutes up to 100 hours, make up TriggerNames, so each is
        /// stored as a Trigger holding 0 or 1 rather than a count.
        /// </summary>
        public static readonly string SpentInLevel10Minutes = "SpentInLevel10Minutes";
        public static readonly string SpentInLevel20Minutes = "SpentInLevel20Minutes";
        public static readonly string SpentInLevel30Minutes = "SpentInLevel30Minutes";
        public static readonly string SpentInLevel40Minutes = "SpentInLevel40Minutes";
        public static readonly string SpentInLevel50Minutes = "SpentInLevel50Minutes";
        public static readonly string SpentInLevel1Hour = "SpentInLevel1Hour";
        public static readonly string SpentInLevel1_5Hours = "SpentInLevel1_5Hours";
        public static readonly string SpentInLevel2Hours = "SpentInLevel2Hours";
        public static readonly string SpentInLevel3Hours = "SpentInLevel3Hours";
        public static readonly string SpentInLevel4Hours = "SpentInLevel4Hours";
        public static readonly string SpentInLevel5Hours = "SpentInLevel5Hours";
        public static readonly string SpentInLevel6Hours = "SpentInLevel6Hours";
        public static readonly string SpentInLevel7Hours = "SpentInLevel7Hours";
        public static readonly string SpentInLevel8Hours = "SpentInLevel8Hours";
        public static readonly string SpentInLevel9Hours = "SpentInLevel9Hours";
        public static readonly string SpentInLevel10Hours = "SpentInLevel10Hours";
        public static readonly string SpentInLevel20Hours = "SpentInLevel20Hours";
        public static readonly string SpentInLevel50Hours = "SpentInLevel50Hours";
        public static readonly string SpentInLevel100Hours = "SpentInLevel100Hours";

        /// <summary>
        /// Each numbered group of Start, Die and End names in this block and the next three is an
        /// integer counter, 15 per block. All are listed in IntegerNames, so IncrementInteger can
        /// raise them by one per call.
        /// </summary>
        public static readonly string UrsaMajor1Start = "UrsaMajor1Start";
        public static readonly string UrsaMajor1Die = "UrsaMajor1Die";
        public static readonly string UrsaMajor1End = "UrsaMajor1End";
        public static readonly string UrsaMajor2Start = "UrsaMajor2Start";
        public static readonly string UrsaMajor2Die = "UrsaMajor2Die";
        public static readonly string UrsaMajor2End = "UrsaMajor2End";
        public static readonly string UrsaMajor3Start = "UrsaMajor3Start";
        public static readonly string UrsaMajor3Die = "UrsaMajor3Die";
        public static readonly string UrsaMajor3End = "UrsaMajor3End";
        public static readonly string UrsaMajor4Start = "UrsaMajor4Start";
        public static readonly string UrsaMajor4Die = "UrsaMajor4Die";
        public static readonly string UrsaMajor4End = "UrsaMajor4End";
        public static readonly string UrsaMajor5Start = "UrsaMajor5Start";
        public static readonly string UrsaMajor5Die = "UrsaMajor5Die";
        public static readonly string UrsaMajor5End = "UrsaMajor5End";

        /// <summary>
        /// Same Start, Die and End pattern as the block above, numbered 1 through 5, all integer
        /// counters.
        /// </summary>
        public static readonly string Cetus1Start = "Cetus1Start";
        public static readonly string Cetus1Die = "Cetus1Die";
        public static readonly string Cetus1End = "Cetus1End";
        public static readonly string Cetus2Start = "Cetus2Start";
        public static readonly string Cetus2Die = "Cetus2Die";
        public static readonly string Cetus2End = "Cetus2End";
        public static readonly string Cetus3Start = "Cetus3Start";
        public static readonly string Cetus3Die = "Cetus3Die";
        public static readonly string Cetus3End = "Cetus3End";
        public static readonly string Cetus4Start = "Cetus4Start";
        public static readonly string Cetus4Die = "Cetus4Die";
        public static readonly string Cetus4End = "Cetus4End";
        public static readonly string Cetus5Start = "Cetus5Start";
        public static readonly string Cetus5Die = "Cetus5Die";
        public static readonly string Cetus5End = "Cetus5End";

        /// <summary>
        /// Third block of the same pattern, again 15 integer counters.
        /// </summary>
        public static readonly string Orion1Start = "Orion1Start";
        public static readonly string Orion1Die = "Orion1Die";
        public static readonly string Orion1End = "Orion1End";
        public static readonly string Orion2Start = "Orion2Start";
        public static readonly string Orion2Die = "Orion2Die";
        public static readonly string Orion2End = "Orion2End";
        public static readonly string Orion3Start = "Orion3Start";
        public static readonly string Orion3Die = "Orion3Die";
        public static readonly string Orion3End = "Orion3End";
        public static readonly string Orion4Start = "Orion4Start";
        public static readonly string Orion4Die = "Orion4Die";
        public static readonly string Orion4End = "Orion4End";
        public static readonly string Orion5Start = "Orion5Start";
        public static readonly string Orion5Die = "Orion5Die";
        public static readonly string Orion5End = "Orion5End";

        /// <summary>
        /// Fourth and last block of the pattern; these 15 bring the level counters to 60.
        /// </summary>
        public static readonly string KingCepheus1Start = "KingCepheus1Start";
        public static readonly string KingCepheus1Die = "KingCepheus1Die";
        public static readonly string KingCepheus1End = "KingCepheus1End";
        public static readonly string KingCepheus2Start = "KingCepheus2Start";
        public static readonly string KingCepheus2Die = "KingCepheus2Die";
        public static readonly string KingCepheus2End = "KingCepheus2End";
        public static readonly string KingCepheus3Start = "KingCepheus3Start";
        public static readonly string KingCepheus3Die = "KingCepheus3Die";
        public static readonly string KingCepheus3End = "KingCepheus3End";
        public static readonly string KingCepheus4Start = "KingCepheus4Start";
        public static readonly string KingCepheus4Die = "KingCepheus4Die";
        public static readonly string KingCepheus4End = "KingCepheus4End";
        public static readonly string KingCepheus5Start = "KingCepheus5Start";
        public static readonly string KingCepheus5Die = "KingCepheus5Die";
        public static readonly string KingCepheus5End = "KingCepheus5End";

        /// <summary>
        /// Twelve more integer counters: three start counts followed by Start, Die and End for each
        /// of three difficulty names.
        /// </summary>
        public static readonly string StartLevel2P = "StartLevel2P";
        public static readonly string StartLevel1P = "StartLevel1P";
        public static readonly string StartLevel1PSavant = "StartLevel1PSavant";
        public static readonly string EasyLevelStart = "EasyLevelStart";                
        public static readonly string EasyLevelDie = "EasyLevelDie";                    
        public static readonly string EasyLevelEnd = "EasyLevelEnd";                    
        public static readonly string NormalLevelStart = "NormalLevelStart";            
        public static readonly string NormalLevelDie = "NormalLevelDie";                
        public static readonly string NormalLevelEnd = "NormalLevelEnd";                
        public static readonly string HardLevelStart = "HardLevelStart";                
        public static readonly string HardLevelDie = "HardLevelDie";                    
        public static readonly string HardLevelEnd = "HardLevelEnd";

        /// <summary>
        /// Start-only counters with no Die or End partner, each also listed in IntegerNames.
        /// </summary>
        public static readonly string StartLevelThird = "StartLevelThird";
        public static readonly string StartLevelDivorced = "StartLevelDivorced";
        public static readonly string StartLevelRotating = "StartLevelRotating";

        /// <summary>
        /// Three more start-only integer counters, kept in this order in IntegerNames.
        /// </summary>
        public static readonly string StartLevelThirdPower = "StartLevelThirdPower";
        public static readonly string StartLevelThirdMetal = "StartLevelThirdMetal";
        public static readonly string StartLevelThirdBeam = "StartLevelThirdBeam";

        // note: order must be preserved in this list to correctly save & load.
        public static readonly string CrystalsSocketed0 = "CrystalsSocketed0";
        public static readonly string CrystalsSocketed1 = "CrystalsSocketed1";
        public static readonly string CrystalsSocketed2 = "CrystalsSocketed2";
        public static readonly string CrystalsSocketed3 = "CrystalsSocketed3";
        public static readonly string CrystalsSocketed4 = "CrystalsSocketed4";
        public static readonly string CrystalsSocketed5 = "CrystalsSocketed5";
        public static readonly string CrystalsSocketed6 = "CrystalsSocketed6";
        public static readonly string CrystalsSocketed7 = "CrystalsSocketed7";
        public static readonly string CrystalsSocketed8 = "CrystalsSocketed8";
        public static readonly string CrystalsSocketed9 = "CrystalsSocketed9";
        public static readonly string CrystalsSocketed10 = "CrystalsSocketed10";
        public static readonly string CrystalsSocketed11 = "CrystalsSocketed11";
        public static readonly string CrystalsSocketed12 = "CrystalsSocketed12";
        public static readonly string CrystalsSocketed13 = "CrystalsSocketed13";
        public static readonly string CrystalsSocketed14 = "CrystalsSocketed14";

        /// <summary>
        /// Base names for the two indexed families. Appending a decimal index gives
        /// MacGuffinsCollected0 through MacGuffinsCollected10 and CrystalsSocketed0 through
        /// CrystalsSocketed14, exactly the registered integer names. For example, the base plus 3
        /// gives MacGuffinsCollected3. An index of 11 for MacGuffins or 15 for crystals gives a
        /// name in no map, so GetInteger or SetInteger throws KeyNotFoundException;
        /// ContainsStatistic can be checked first.
        /// </summary>
        public static readonly string MacGuffinsCollectedBaseName = "MacGuffinsCollected";
        public static readonly string CrystalsSocketedBaseName = "CrystalsSocketed";

        /// <summary>
        /// Passed first to the SteamStatistics constructor; its entries become Flag objects, which
        /// ResetAll does not clear and no map indexes.
        /// </summary>
        public static readonly string[] FlagNames = new string[] {
            HasLaunchedGame
        };

        /// <summary>
        /// Passed second; SteamStatistics keeps these in its trigger array and map in this same
        /// order.
        /// </summary>
        public static readonly string[] TriggerNames = new string[] {
            SpentInLevel10Minutes,
            SpentInLevel20Minutes,
            SpentInLevel30Minutes,
            SpentInLevel40Minutes,
            SpentInLevel50Minutes,
            SpentInLevel1Hour,
            SpentInLevel1_5Hours,
            SpentInLevel2Hours,
            SpentInLevel3Hours,
            SpentInLevel4Hours,
            SpentInLevel5Hours,
            SpentInLevel6Hours,
            SpentInLevel7Hours,
            SpentInLevel8Hours,
            SpentInLevel9Hours,
            SpentInLevel10Hours,
            SpentInLevel20Hours,
            SpentInLevel50Hours,
            SpentInLevel100Hours,
        };
        
        /// <summary>
        /// Passed third and holding 105 names: NumberOfLaunches, 11 MacGuffin counters, 60 level
        /// Start, Die and End counters, 18 more start or difficulty counters and 15 crystal
        /// counters. integerStatistics keeps this order, so moving an entry changes its index there
        /// and its position in ToString output.
        /// </summary>
        public static readonly string[] IntegerNames = new string[] {
            NumberOfLaunches,
            
            MacGuffinsCollected0,
            MacGuffinsCollected1,
            MacGuffinsCollected2,
            MacGuffinsCollected3,
            MacGuffinsCollected4,
            MacGuffinsCollected5,
            MacGuffinsCollected6,
            MacGuffinsCollected7,
            MacGuffinsCollected8,
            MacGuffinsCollected9,
            MacGuffinsCollected10,

            UrsaMajor1Start,
            UrsaMajor1Die,
            UrsaMajor1End,
            UrsaMajor2Start,
            UrsaMajor2Die,
            UrsaMajor2End,
            UrsaMajor3Start,
            UrsaMajor3Die,
            UrsaMajor3End,
            UrsaMajor4Start,
            UrsaMajor4Die,
            UrsaMajor4End,
            UrsaMajor5Start,
            UrsaMajor5Die,
            UrsaMajor5End,

            Cetus1Start,
            Cetus1Die,
            Cetus1End,
            Cetus2Start,
            Cetus2Die,
            Cetus2End,
            Cetus3Start,
            Cetus3Die,
            Cetus3End,
            Cetus4Start,
            Cetus4Die,
            Cetus4End,
            Cetus5Start,
            Cetus5Die,
            Cetus5End,

            Orion1Start,
            Orion1Die,
            Orion1End,
            Orion2Start,
            Orion2Die,
            Orion2End,
            Orion3Start,
            Orion3Die,
            Orion3End,
            Orion4Start,
            Orion4Die,
            Orion4End,
            Orion5Start,
            Orion5Die,
            Orion5End,

            KingCepheus1Start,
            KingCepheus1Die,
            KingCepheus1End,
            KingCepheus2Start,
            KingCepheus2Die,
            KingCepheus2End,
            KingCepheus3Start,
            KingCepheus3Die,
            KingCepheus3End,
            KingCepheus4Start,
            KingCepheus4Die,
            KingCepheus4End,
            KingCepheus5Start,
            KingCepheus5Die,
            KingCepheus5End,

            StartLevel2P,
            StartLevel1P,
            StartLevel1PSavant,
            EasyLevelStart,
            EasyLevelDie,
            EasyLevelEnd,
            NormalLevelStart,
            NormalLevelDie,
            NormalLevelEnd,
            HardLevelStart,
            HardLevelDie,
            HardLevelEnd,

            StartLevelThird,
            StartLevelDivorced,
            StartLevelRotating,

            StartLevelThirdPower,
            StartLevelThirdMetal,
            StartLevelThirdBeam,

            CrystalsSocketed0,
            CrystalsSocketed1,
            CrystalsSocketed2,
            CrystalsSocketed3,
            CrystalsSocketed4,
            CrystalsSocketed5,
            CrystalsSocketed6,
            CrystalsSocketed7,
            CrystalsSocketed8,
            CrystalsSocketed9,
            CrystalsSocketed10,
            CrystalsSocketed11,
            CrystalsSocketed12,
            CrystalsSocketed13,
            CrystalsSocketed14,
        };

        /// <summary>
        /// Passed last; TimeSpentInLevel is its only entry.
        /// </summary>
        public static readonly string[] FloatNames = new string[] {
            TimeSpentInLevel
        };
    }
}
