/*
 * Layout pass that visits each distinct tile object in the map. For every child of the tile's
 * spawn points parent, it rolls chanceOfFilledSpawnPoint. On success it instantiates every prefab
 * in prefabsToSpawn at that point. Tiles without a spawn points parent are skipped.
 */
using UnityEngine;

public class FillInSpawnPointsAdditionalLayout : MonoBehaviour, AdditionalLevelLayout
{
    public GameObject[] prefabsToSpawn;
    public float chanceOfFilledSpawnPoint;

    public void Layout(LevelTileMap tileMap)
    {
        System.Collections.Generic.HashSet<GameObject> seenTiles = new System.Collections.Generic.HashSet<GameObject>();

        foreach (TileMapItem<GameObject> item in tileMap)
        {
            // The same tile object can appear under several map items; the set makes sure its
            // spawn points are filled only once.
            if (seenTiles.Contains(item.content)) continue;

            Transform spawnPointsParent = item.content.GetComponent<LevelTileProperties>().spawnPointsParent;
            if (spawnPointsParent != null)
            {
                foreach (Transform spawnPoint in spawnPointsParent)
                {
                    if (MathUtilities.DecideFromProbability(chanceOfFilledSpawnPoint))
                    {
                        for (int i = 0; i < prefabsToSpawn.Length; i++)
                        {
                            GameObject go = Instantiate(prefabsToSpawn[i], spawnPoint.position, Quaternion.identity) as GameObject;
                            // The spawned objects become children of the spawn point, so they move
                            // and are destroyed along with the tile.
                            go.transform.parent = spawnPoint;
                        }
                    }
                }
            }

            seenTiles.Add(item.content);
        }
    }
}
