/*
 * Finds the closest terrain collider around this object and hands its GameObject to a callback.
 * SearchForTerrain starts a coroutine that overlaps a sphere on the water or default terrain
 * layer, picks the nearest collider not held in an optional IgnoreList, and waits
 * timeBetweenSearches before trying again. The handler runs once, and only after a match exists.
 * Awake must have cached the transform before a search starts.
 */
using UnityEngine;
using System.Collections;

public class DefaultTerrainFinder: TerrainFinder {
	public TerrainType terrainType;
	private Transform selfTransform;
	public float searchSphereRadius = 15.0f;
	public float timeBetweenSearches = 0.25f;

	void Awake () {
		selfTransform = GetComponent<Transform>();
	}

	public override void SearchForTerrain(System.Action<GameObject> completionHandler) {
		StartCoroutine(searchForTerrain(completionHandler));
	}

	void OnDrawGizmosSelected() {
		Gizmos.DrawWireSphere(GetComponent<Transform>().position, searchSphereRadius);
	}

	IEnumerator searchForTerrain(System.Action<GameObject> completionHandler) {
		IgnoreList ignoreList = GetComponent<IgnoreList>();

		Collider foundCollider = null;

		// Keeps polling while nothing qualifies, so the handler is never called before a collider
		// is found.
		while(foundCollider == null) {
			int layerMask;
			if(terrainType == TerrainType.Water) {
				layerMask = LayerUtility.WaterTerrainLayerMask;
			} else {
				layerMask = LayerUtility.DefaultTerrainLayerMask;
			}

			Vector3 selfPosition = selfTransform.position;
			Collider[] colliders = Physics.OverlapSphere(selfPosition, searchSphereRadius, layerMask);
			float lowestSqrDistance = Mathf.Infinity;
			foreach(Collider col in colliders) {
				Vector3 colliderPosition = col.GetComponent<Transform>().position;

				float sqrDistanceToTerrain;
				if(col as SphereCollider != null) {
					// For a sphere, distance is taken to its surface: centre distance minus half
					// the bounds width, squared so it compares with the other branch. Example:
					// centre 10 away, width 4 gives 8, then 64.
					sqrDistanceToTerrain = (colliderPosition - selfPosition).magnitude - ((SphereCollider)col).bounds.size.x / 2.0f;
					sqrDistanceToTerrain *= sqrDistanceToTerrain;
				} else {
					sqrDistanceToTerrain = (colliderPosition - selfPosition).sqrMagnitude;
				}

				if(sqrDistanceToTerrain <= lowestSqrDistance) {
					// Ignored colliders are skipped without changing the current best.
					if(ignoreList == null || !ignoreList.Contains(col)) {
						lowestSqrDistance = sqrDistanceToTerrain;
						foundCollider = col;
					}
				}
			}

			if(foundCollider == null) {
				yield return new WaitForSeconds(timeBetweenSearches);
			}
		}

		completionHandler(foundCollider.gameObject);
	}
}
