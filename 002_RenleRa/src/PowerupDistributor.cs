/*
 * Chooses the crystal type for each powerup. The first calls walk orderedDistributions in
 * sequence, making one weighted pick per entry, and later calls draw from baseDistribution while
 * limiting repeats. The repeat limit uses the last type and its streak length, which only the
 * base-distribution path updates.
 */
using UnityEngine;

public class PowerupDistributor : MonoBehaviour
{
    private static readonly int MaximumPreviousCrystalCount = 2;

    public PowerupDistribution baseDistribution;
    public PowerupDistribution[] orderedDistributions;

    private int currentOrderedIndex;
    private CrystalType previousCrystalType;
    private int previousCrystalCount;

    #region External Methods

    public CrystalType GetPowerupType() {
        if (orderedDistributions != null && currentOrderedIndex < orderedDistributions.Length) {
            PowerupDistribution orderedDistribution = orderedDistributions[currentOrderedIndex];
            currentOrderedIndex++;
            return orderedDistribution.possiblePowerups.RandomWeightedValue().crystalType;
        } else {
            PowerupDistribution distribution = baseDistribution;
            CrystalType newCrystalType;
            // Once a type has come up twice in a row, the pick is redrawn until it differs. For
            // example, A, A forces a non-A next, which starts a new streak of 1.
            if (previousCrystalCount == MaximumPreviousCrystalCount) {
                do {
                    newCrystalType = distribution.possiblePowerups.RandomWeightedValue().crystalType;
                } while (newCrystalType == previousCrystalType);

                previousCrystalType = newCrystalType;
                previousCrystalCount = 1;
            } else {
                newCrystalType = distribution.possiblePowerups.RandomWeightedValue().crystalType;

                if (newCrystalType == previousCrystalType) {
                    previousCrystalCount++;
                } else {
                    previousCrystalType = newCrystalType;
                    previousCrystalCount = 1;
                }
            }

            return newCrystalType;
        }
    }

    #endregion

    [System.Serializable]
    public class PowerupDistribution
    {
        public PowerupDistributionItem[] possiblePowerups;
    }

    [System.Serializable]
    public class PowerupDistributionItem : IWeighted
    {
        public CrystalType crystalType;
        /// <summary>
        /// Exposed through weightValue for RandomWeightedValue's weighted pick. It defaults to 1.
        /// </summary>
        public float weight = 1;

        public float weightValue {
            get {
                return weight;
            }
        }
    }
}
