/// <summary>
/// Multipliers and chances that make Easy gentler and Hard harsher than Normal.
/// </summary>
public static class DifficultyConstants
{
	/// <summary>
	/// A factor of 1.5 on Easy turns a base of 100 into 150; Hard, at 0.75, turns it into 75.
	/// </summary>
	public static readonly float ShipHealthModifierEasyMode = 1.5f;
	public static readonly float ShipHealthModifierNormalMode = 1.0f;
	public static readonly float ShipHealthModifierHardMode = 0.75f;

	public static readonly float ShipTerrainDamageModifierEasyMode = 0.5f;

	public static readonly float EnemyHealthModifierEasyMode = 0.75f;
	public static readonly float BossEnemyHealthModifierEasyMode = 0.75f;

	/// <summary>
	/// At 1.25, Hard accumulates 25% faster than Normal, and Easy, at 0.75, 25% slower.
	/// </summary>
	public static readonly float SpawnLordAccumulationRateMultiplierEasyMode = 0.75f;
	public static readonly float SpawnLordAccumulationRateMultiplierNormalMode = 1.0f;
	public static readonly float SpawnLordAccumulationRateMultiplierHardMode = 1.25f;

	/// <summary>
	/// A chance of 0.5, so about half of the checks succeed.
	/// </summary>
	public static readonly float WaveAttackGroupProbabilityToSpawnAdditionalEnemyHardMode = 0.5f;
}
