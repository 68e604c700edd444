/// <summary>
/// Pairs a damage level with a custom value: damage returns customDamage only for Custom, otherwise
/// the amount HealthAndDamageNew assigns to that level.
/// </summary>
public struct DamageDefinition {
	public DamageAmount damageAmount;
	public float customDamage;

	public DamageDefinition(DamageAmount damageAmount, float customDamage) {
		this.damageAmount = damageAmount;
		this.customDamage = customDamage;
	}

	public float damage {
		get {
			if(damageAmount == DamageAmount.Custom) {
				return customDamage;
			}

			return HealthAndDamageNew.DamageForDamageAmount(damageAmount);
		}
	}
}
