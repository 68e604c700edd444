/*
 * Base chooser that spawns nothing and costs nothing; LevelSpawnLord calls PrefabToSpawn through
 * this type, and subclasses override it.
 */
using UnityEngine;

public class SpawnChooser : MonoBehaviour
{
    public virtual GameObject PrefabToSpawn(Vector3 position, bool inShipsPath, out int amountToSpawn, out float dangerPointsUsed)
    {
        dangerPointsUsed = 0f;
        amountToSpawn = 0;
        return null;
    }
}
