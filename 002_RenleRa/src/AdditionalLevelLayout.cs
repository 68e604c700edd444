/// <summary>
/// An extra layout step a level's details object runs once its tile map is filled (borders,
/// spawn point fill-ins, stargate links).
/// </summary>
public interface AdditionalLevelLayout
{
	void Layout(LevelTileMap tileMap);
}
