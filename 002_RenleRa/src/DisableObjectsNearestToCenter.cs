/*
 * One frame after Start, deactivates numberToDisable objects from the array, choosing the ones
 * closest to the tile map centre. Each pass scans every object and disables the nearest one that
 * is still active. Later passes therefore move outward from the centre.
 */
using UnityEngine;
using System.Collections;


public class DisableObjectsNearestToCenter : MonoBehaviour
{
    public int numberToDisable;
    public GameObject[] objects;

    void Start()
    {
        StartCoroutine(disableObjectsNearestToCenter());
    }

    private IEnumerator disableObjectsNearestToCenter()
    {
        // Wait a frame to ensure all fauna and doodads are created.
        yield return null;

        if (objects.Length < numberToDisable) throw new System.Exception("You cannot disable more objects than are available");

        CampaignLevelController campaignLevelController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
        Vector2 tileMapSize = campaignLevelController.tileMap.size;
        // The centre in world units, with x negated and z left at 0. For example, a 10×6 map with
        // a tile size of 2 gives (-10, 6, 0).
        Vector3 tileMapCenter = 0.5f * LevelTileProperties.TileUnitSize * new Vector2(-tileMapSize.x, tileMapSize.y);

        for (int i = 0; i < numberToDisable; i++)
        {
            float currentNearestDistance = float.PositiveInfinity;
            GameObject currentNearestObject = null;

            foreach (GameObject go in objects)
            {
                // Inactive objects are skipped, including those disabled in earlier passes, so
                // each pass picks a new object.
                if (Vector3.Distance(go.transform.position, tileMapCenter) < currentNearestDistance && go.activeSelf)
                {
                    currentNearestObject = go;
                    currentNearestDistance = Vector3.Distance(go.transform.position, tileMapCenter);
                }
            }

            currentNearestObject.SetActive(false);
        }
    }
}
