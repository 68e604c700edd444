/*
 * Holds a level's required and available MacGuffin counts and the list of allowed distributions.
 * Each distribution records how many groups of three, two and one there are. The allowed array is
 * serialized but hidden in the inspector and is reached through the allowedDistributions property.
 */
using System;
using UnityEngine;

public class MacGuffinDistributions : MonoBehaviour {
    public int numberOfRequiredMacGuffins;
    public int numberOfAvailableMacGuffins;

    [SerializeField]
    [HideInInspector]
    private MacGuffinDistribution[] _allowedDistributions;

    public MacGuffinDistribution[] allowedDistributions {
        get {
            return _allowedDistributions;
        }
        set {
            _allowedDistributions = value;
        }
    }
}

[Serializable]
public class MacGuffinDistribution {
    public static readonly int MaximumNumberOfMacGuffinsPerLevel = 10;

    public int threes;
    public int twos;
    public int ones;

    public MacGuffinDistribution(int threes, int twos, int ones) {
        this.threes = threes;
        this.twos = twos;
        this.ones = ones;
    }

    public override string ToString() {
        // Starting from string.Empty makes + concatenate as text, e.g. (1, 2, 3) gives "1-2-3".
        return string.Empty + this.threes + "-" + this.twos + "-" + this.ones;
    }

    public bool IsEqualToDistribution(MacGuffinDistribution distribution) {
        // Compares the two distributions field by field. A null argument throws
        // NullReferenceException.
        return (this.threes == distribution.threes && this.twos == distribution.twos && this.ones == distribution.ones);
    }
}
