/*
 * Pairs every tagged stargate in the scene with another one. An odd count is made even by
 * destroying the gate with the smallest summed squared distance to all others. Each unlinked gate
 * then links both ways to the farthest still-unlinked gate, and the pair formed at index 0 gets
 * the alternate material.
 */
using UnityEngine;

public class SetupStargatesAdditionalLevelLayout : MonoBehaviour, AdditionalLevelLayout {

    #region External Methods

    public void Layout(LevelTileMap tileMap) {

        GameObject[] stargates = GameObject.FindGameObjectsWithTag("Stargate");

        // make sure the array of stargates is even.
        if (stargates.Length % 2 != 0) {
            float lowestDistance = Mathf.Infinity;
            int lowestDistanceIndex = 0;

            for (int i = 0; i < stargates.Length; i++) {
                float thisPositionDistance = 0;
                for (int j = 0; j < stargates.Length; j++) {
                    thisPositionDistance += (stargates[i].transform.position - stargates[j].transform.position).sqrMagnitude;
                }

                if (thisPositionDistance < lowestDistance) {
                    lowestDistance = thisPositionDistance;
                    lowestDistanceIndex = i;
                }
            }

            // deactivate stargate.
            stargates[lowestDistanceIndex].tag = UnityConstants.Tags.Untagged;
            Destroy(stargates[lowestDistanceIndex]);

            // Grab stargates array again.
            stargates = GameObject.FindGameObjectsWithTag("Stargate");
        }

        for (int i = 0; i < stargates.Length; i++) {
            if (stargates[i].GetComponent<StargateController>().destinationStargate == null) {
                // Matching is greedy, taking the farthest pair in array order. Gates at x 0, 10,
                // 30 and 35 pair 0 with 35, then 10 with 30.
                GameObject thisStargate = farthestUnlinkedStargate(stargates[i], stargates);

                stargates[i].GetComponent<StargateController>().destinationStargate = thisStargate;
                thisStargate.GetComponent<StargateController>().destinationStargate = stargates[i];

                // Don't forget to create an active stargate.
                if (i == 0) {
                    stargates[i].GetComponent<StargateController>().UseAltMaterial();
                    thisStargate.GetComponent<StargateController>().UseAltMaterial();
                }
            }
        }
    }

    #endregion

    #region Internal Methods

    private static GameObject farthestUnlinkedStargate(GameObject objectToCheckAgainst, GameObject[] stargates) {
        float distance = 0;
        GameObject foundStargate = null;

        for (int i = 0; i < stargates.Length; i++) {
            float currentDistance = (stargates[i].transform.position - objectToCheckAgainst.transform.position).sqrMagnitude;
            // A strict > with a starting value of 0 skips the checked gate itself, whose distance
            // is 0.
            if (currentDistance > distance && stargates[i].GetComponent<StargateController>().destinationStargate == null) {
                distance = currentDistance;
                foundStargate = stargates[i];
            }
        }

        return foundStargate;
    }

    #endregion

}
