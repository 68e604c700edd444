/// <summary>
/// How the CPU partner turns a shield holding a given crystal grouping.
/// </summary>
[System.Serializable]
public class AIShieldProperties
{
	// Spheres above and below the ship, then left and right of it, searched for threats.
	public static readonly float MinSphereDistance = 15f;
	public static readonly float MinSphereRadius = 15f;
	public static readonly float MaxSphereOffset = 15f;
	public static readonly float MaxSphereRadius = 15f;
	public static readonly float OverlapSphereRadius = 30f;
	// Dot product that ends a turn once the shield has started turning.
	public static readonly float shieldAngleToleranceReset = 0.995f;

	public CrystalGrouping crystalGrouping = CrystalGrouping.GenerateEmptyCrystalGrouping();
	public int layerMask = -1;
	public SearchAlgorithm searchAlgorithm = SearchAlgorithm.WeightBased;
	public AIWeightProperties weight = new AIWeightProperties();
	public float aiTimerLength = 2f;
	public float shieldAngleTolerance = 0.95f;
}
