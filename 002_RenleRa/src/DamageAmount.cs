/// <summary>
/// The sizes of damage an object can deal; Custom uses the object's own figure, None deals the
/// raw value it carries.
/// </summary>
public enum DamageAmount
{
	None,
	Mini,
	Small,
	Medium,
	Large,
	Custom
}
