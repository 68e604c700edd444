/// <summary>
/// The scene folders FolderManager keeps objects in; Custom names its folder separately.
/// </summary>
public enum Folder
{
	None,
	Enemies,
	Bullets,
	Misc,
	Custom
}
