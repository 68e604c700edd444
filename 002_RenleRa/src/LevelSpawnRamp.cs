/*
 * Feeds danger points to the LevelSpawnLord tagged SpawnLord every frame. The rate is a base rate
 * scaled by a curve over the number of MacGuffins acquired and by a difficulty multiplier. The
 * curve's time span is stretched over 0 to maxMacGuffinsThreshold, so its keyframe times do not
 * need to match MacGuffin counts.
 */
using UnityEngine;
using System;

public class LevelSpawnRamp : MonoBehaviour
{
    //Variables

    public float baseDangerPointAccumulationRate;
    public AnimationCurve accumulationRateMultiplierCurve;
    public int maxMacGuffinsThreshold;
    public int maxScoreThreshold;

    private CampaignLevelController campaignLevelController;
    private LevelSpawnLord spawnLord;

    //Functions
    private void Start()
    {
        // Start throws when the curve has fewer than two keys, because the mapping needs both a
        // first key time and a last key time.
        if(accumulationRateMultiplierCurve.length < 2)
        {
            throw new Exception("Accumulation rate curve must have at least two keyframes");
        }

        campaignLevelController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
        spawnLord = GameObject.FindWithTag("SpawnLord").GetComponent<LevelSpawnLord>();
    }

    private void Update()
    {
        // Multiplying by Time.deltaTime turns the rate into points per second, whatever the frame
        // rate.
        var accumulatedPoints = baseDangerPointAccumulationRate * chooseDangerPointsAccumulationRateMultiplier(campaignLevelController.numberOfMacGuffinsAcquired) * Time.deltaTime;
        var numberOfPlayers = Singleton<PlayerManager>.SharedInstance.AllPlayers.Count;

        spawnLord.AccumulateDangerPoints(accumulatedPoints);
    }

    private float chooseDangerPointsAccumulationRateMultiplier(int numberOfMacGuffinsCollected)
    {
        var curveStart = accumulationRateMultiplierCurve[0].time;
        var curveEnd = accumulationRateMultiplierCurve[accumulationRateMultiplierCurve.length - 1].time;

        var curveDiff = curveEnd - curveStart;

        if (numberOfMacGuffinsCollected <= maxMacGuffinsThreshold)
        {
            // For example, with keys at times 0 and 4 and a threshold of 8, collecting 2
            // MacGuffins gives 0 + 2/8 × 4 = 1, and the curve is evaluated there. Past the
            // threshold, the last key's value is used as it is.
            var normalizedPoint = curveStart + (float)numberOfMacGuffinsCollected / (float)maxMacGuffinsThreshold * curveDiff;
            return difficultyModifier() * accumulationRateMultiplierCurve.Evaluate(normalizedPoint);
        }

        return difficultyModifier() * accumulationRateMultiplierCurve[accumulationRateMultiplierCurve.length - 1].value;
    }

    /// <summary>
    /// Any difficulty other than Easy, Normal or Hard gets a multiplier of 1.
    /// </summary>
    private float difficultyModifier()
    {
        if (campaignLevelController.launchOptions.difficulty == GameDifficulty.Easy)
        {
            return DifficultyConstants.SpawnLordAccumulationRateMultiplierEasyMode;
        }

        if (campaignLevelController.launchOptions.difficulty == GameDifficulty.Normal)
        {
            return DifficultyConstants.SpawnLordAccumulationRateMultiplierNormalMode;
        }

        if(campaignLevelController.launchOptions.difficulty == GameDifficulty.Hard)
        {
            return DifficultyConstants.SpawnLordAccumulationRateMultiplierHardMode;
        }

        return 1.0f;
    }

    public string DEBUG_DebugText()
    {
        return "Multiplier: " + chooseDangerPointsAccumulationRateMultiplier(campaignLevelController.numberOfMacGuffinsAcquired);
    }

    [Serializable]
    public class DangerPointAccumulationRateMultiplierContainer
    {
        public float multiplier;
        public int macGuffinsThreshold;
        public int scoreThreshold;
    }
}
