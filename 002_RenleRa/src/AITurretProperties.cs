/// <summary>
/// How the CPU partner aims and fires a turret holding a given crystal grouping.
/// </summary>
[System.Serializable]
public class AITurretProperties
{
	// The search sphere sits this far from the ship centre towards the turret's side.
	public static readonly float OverlapSphereOffset = 20f;
	public static readonly float OverlapSphereRadius = 30f;

	public CrystalGrouping crystalGrouping = CrystalGrouping.GenerateEmptyCrystalGrouping();
	public int layerMask = -1;
	public SearchAlgorithm searchAlgorithm = SearchAlgorithm.WeightBased;
	public AIWeightProperties weight = new AIWeightProperties();
	public float aiTimerLength = 2f;
	public float fieldOfView = 180f;
	public float accuracy = 0.9f;
	public bool distanceAffectsAccuracy;
	public bool trackTargetVelocity;
	public float targetOffsetAngle;
	public float targetOffsetSpeed;
	public bool resetAimVector;
}
