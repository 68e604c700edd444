/// <summary>
/// Base weights and modifiers the CPU partner uses to rank targets by threat.
/// </summary>
[System.Serializable]
public class AIWeightProperties
{
	public float friendBaseWeight;
	public float bulletBaseWeight = 1f;
	public float bulletDamageModifier = 1f;
	public float bulletSpeedModifier = 0.1f;
	public float enemyBaseWeight = 2f;
	public float caldaLixWeight = 1f;
}
