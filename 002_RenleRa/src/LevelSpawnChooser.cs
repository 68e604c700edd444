/*
 * Picks the enemy prefab to spawn at a world position by finding the level tile under that point
 * and asking the tile's fauna group controller for a SpawnLord-type prefab. LevelSpawnLord calls
 * PrefabToSpawn for each spot that is free of terrain. A null result with zero points means
 * nothing happens, while a null result with positive points is still charged to the budget. The
 * tile map comes from the object tagged CampaignLevel in Start, so any call before Start returns
 * nothing.
 */
using UnityEngine;

public class LevelSpawnChooser : SpawnChooser
{
    //Variables
    private static readonly float DangerPointsPerEmptyGroupSpawn = 2.0f;

    public GameObject[] excludedSpawnObjects;
    public float inShipsPathSpawnProbability;
    public GameObject[] inShipsPathSpawnObjects;

    private LevelTileMap levelTileMap;
	
    //Functions
	private void Start() 
    {
        var gameObject = GameObject.FindWithTag("CampaignLevel");
        var controller = gameObject.GetComponent<CampaignLevelController>();
        levelTileMap = controller.tileMap;
	}
	
	public override GameObject PrefabToSpawn(Vector3 position, bool inShipsPath, out int amountToSpawn, out float dangerPointsUsed)
    {
        if (levelTileMap == null)
        {
            amountToSpawn = 0;
            dangerPointsUsed = 0;
            return null;
        }

        var tileMapPosition = LevelTileMap.WorldPositionToTilePosition(position);

        // Clamps the tile coordinate into the map so that a point off the edge uses the nearest
        // border tile; for example, x = -3 becomes 0 and x = width + 2 becomes width - 1.
        if (tileMapPosition.x < 0)
            tileMapPosition.x = 0;
        if (tileMapPosition.x >= levelTileMap.width)
            tileMapPosition.x = levelTileMap.width - 1;
        if (tileMapPosition.y < 0)
            tileMapPosition.y = 0;
        if (tileMapPosition.y >= levelTileMap.height)
            tileMapPosition.y = levelTileMap.height - 1;

        var tileObject = levelTileMap.ContentAtTilePosition(tileMapPosition);

        if(tileObject == null)
        {
            amountToSpawn = 0;
            dangerPointsUsed = 0;
            return null;
        }

        var faunaGroup = tileObject.GetComponent<LevelTileProperties>().assignedEnemySpawnProperties.faunaGroup;

        if (faunaGroup == null)
        {
            Debugger.LogError("COULDN'T FIND FAUNA GROUP FOR TILE " + tileObject.name + " AT POSITION: " + position);
            amountToSpawn = 0;
            dangerPointsUsed = 0;
            return null;
        }
        
        var controller = faunaGroup.GetComponent<FaunaGroupController>();

        if (controller.IsEmpty(FaunaGroupController.FaunaType.SpawnLord))
        {
            amountToSpawn = 0;
            dangerPointsUsed = DangerPointsPerEmptyGroupSpawn;
            return null;
        }

        //Spawn things from the ship's path roughly inShipsPathSpawnProbability of the time
        if (inShipsPath
            && inShipsPathSpawnObjects != null 
            && inShipsPathSpawnObjects.Length > 0 
            && MathUtilities.DecideFromProbability(inShipsPathSpawnProbability))
        {
            // The random in-path pick is used only if the tile's group also lists it for
            // SpawnLord; otherwise control falls through to the group's normal choice. An accepted
            // pick always spawns one and costs the danger chart's points for its name.
            var toReturn = inShipsPathSpawnObjects.RandomValue();
                        
            if(controller.ContainsPrefab(FaunaGroupController.FaunaType.SpawnLord, toReturn))
            {
                amountToSpawn = 1;
                dangerPointsUsed = DangerChart.GetPoints(toReturn.name);
                return toReturn;
            }
        }

        var prefab = controller.ChooseEnemyPrefab(FaunaGroupController.FaunaType.SpawnLord, float.PositiveInfinity, out amountToSpawn, out dangerPointsUsed);
        
        // Exclusions match by object name rather than by reference, so any prefab with an excluded
        // name is dropped at no cost.
        foreach (var excludedSpawnObject in excludedSpawnObjects)
        {
            if (prefab.name == excludedSpawnObject.name)
            {
                amountToSpawn = 0;
                dangerPointsUsed = 0;
                return null;
            }            
        }

        return prefab;
    }
}
