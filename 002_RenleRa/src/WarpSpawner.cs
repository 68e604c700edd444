using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A warp effect that creates items from prefabs at its position and scales each one in from a
/// point, a fifth of a second apart.
/// </summary>
public class WarpSpawner : MonoBehaviour
{
	private static readonly float DelayBetweenItemsWarpingIn = 0.2f;
	private static readonly float SpawnPointRandomizationRadius = 8;
	private static readonly float WarpInTime = 0.7f;
	private static readonly Vector3 WarpInStartScale = Vector3.one * 0.01f;
	private static readonly float MinimumTimeBeforeDestruction = 3f;

	/// <summary>
	/// itemSpawnedHandler runs on each item as it is created; completionHandler gets all of them
	/// once the last one is created.
	/// </summary>
	public void WarpInItems(IList<GameObject> prefabs, bool destroyWhenComplete, Action<GameObject> itemSpawnedHandler, Action<IList<GameObject>> completionHandler = null)
	{
		StartCoroutine(warpInItemsCoroutine(prefabs, destroyWhenComplete, itemSpawnedHandler, completionHandler));
	}

	private IEnumerator warpInItemsCoroutine(IList<GameObject> prefabs, bool destroyWhenComplete, Action<GameObject> itemSpawnedHandler, Action<IList<GameObject>> completionHandler)
	{
		Vector3 baseSpawnPosition = transform.position;
		baseSpawnPosition.z = 0;

		List<GameObject> spawnedItems = new List<GameObject>();
		for (int i = 0; i < prefabs.Count; i++)
		{
			if (i > 0)
				yield return new WaitForSeconds(DelayBetweenItemsWarpingIn);

			Vector3 spawnPosition = baseSpawnPosition + (prefabs.Count > 1 ? MathUtilities.RandomOnUnitDisc() * SpawnPointRandomizationRadius : Vector3.zero);
			GameObject item = Instantiate(prefabs[i], spawnPosition, Quaternion.identity) as GameObject;
			spawnedItems.Add(item);

			if (itemSpawnedHandler != null)
				itemSpawnedHandler(item);

			StartCoroutine(warpInItem(item));
		}

		if (completionHandler != null)
			completionHandler(spawnedItems);

		if (destroyWhenComplete)
		{
			yield return new WaitForSeconds(Mathf.Max(WarpInTime * prefabs.Count, MinimumTimeBeforeDestruction));
			Destroy(gameObject);
		}
	}

	private IEnumerator warpInItem(GameObject item)
	{
		Transform itemTransform = item.transform;
		Vector3 targetScale = itemTransform.localScale;
		itemTransform.localScale = WarpInStartScale;

		float elapsedTime = 0;
		while (elapsedTime < WarpInTime)
		{
			yield return null;

			if (item == null || !item.activeSelf)
				break;

			elapsedTime += Time.deltaTime;
			itemTransform.localScale = MathUtilities.Ease(WarpInStartScale, targetScale, elapsedTime, WarpInTime, true, MathUtilities.EaseInCubic);
		}
	}
}
