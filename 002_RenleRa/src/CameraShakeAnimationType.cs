/// <summary>
/// The camera shake animations, from lightest to heaviest; each name is an animator trigger of the
/// CameraShakerController.
/// </summary>
public enum CameraShakeAnimationType
{
	Minor,
	Medium,
	Crash,
	Earthquake
}
