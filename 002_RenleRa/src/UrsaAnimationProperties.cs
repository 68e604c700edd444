/// <summary>
/// Holds the Animator parameter names for Ursa. UrsaCloseCombatCommand sets the punch, hook and
/// QuitPunching ones as bools.
/// </summary>
public class UrsaAnimationProperties {

	public static readonly string QuitPunching = "QuitPunching";
	public static readonly string HookingL = "HookingL";
	public static readonly string HookingR = "HookingR";
	public static readonly string PunchingL = "PunchingL";
	public static readonly string PunchingR = "PunchingR";
	public static readonly string PreChargeAt = "PreChargeAt";
	public static readonly string ChargeAt = "ChargeAt";

}
