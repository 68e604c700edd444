/// <summary>
/// How the CPU partner fires a Yamato holding a given crystal grouping.
/// </summary>
[System.Serializable]
public class AIYamatoProperties
{
	public static readonly float OverlapSphereDistanceFromShip = 30f;
	public static readonly float OverlapSphereRadius = 15f;

	public CrystalGrouping crystalGrouping = CrystalGrouping.GenerateEmptyCrystalGrouping();
	public int layerMask = -1;
	public bool smartFire = true;
	public float aiTimerLength = 2f;
}
