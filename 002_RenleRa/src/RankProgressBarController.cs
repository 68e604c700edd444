/*
 * Shows progress within the current rank as a bar by sliding the main texture's vertical offset
 * between two configured values. SetProgress turns a MacGuffin total into that 0 to 1 fraction.
 */
using UnityEngine;

public class RankProgressBarController : MonoBehaviour
{
	public float fullProgressTextureOffsetY;
	public float zeroProgressTextureOffsetY;
	
	public Renderer progressBarRenderer;
	private float _progress;
	public float progress
	{
		get
		{
			return _progress;
		}
		
		set
		{
			_progress = value;
			Vector2 textureOffsetCache = progressBarRenderer.material.GetTextureOffset("_MainTex");
			// Mathf.Lerp clamps the fraction to the range 0 to 1, so values outside it stay at
			// either end.
			textureOffsetCache.y = Mathf.Lerp(zeroProgressTextureOffsetY, fullProgressTextureOffsetY, _progress);
			progressBarRenderer.material.SetTextureOffset("_MainTex", textureOffsetCache);
		}
	}
	
	void Awake()
	{
		progress = 0f;
	}
	
	public void SetProgress(int numberOfMacGuffinsAcquired, bool zeroIsFull)
	{
		UpgradeManager.Rank rank = UpgradeManager.GetRank(numberOfMacGuffinsAcquired);
		if(rank == UpgradeManager.Rank.Rank10)
		{
			progress = 1f;
		}
		else
		{
			int rankStartsAtMacguffins = UpgradeManager.MacGuffinsRequiredForRank(rank);
			int rankEndsAtMacGuffins = UpgradeManager.MacGuffinsRequiredForRank(rank + 1);
			
			if(rankStartsAtMacguffins == numberOfMacGuffinsAcquired)
			{
				// At an exact threshold, zeroIsFull shows the rank just completed as a full bar
				// instead of the new rank as an empty one.
				if (zeroIsFull)
				{
					progress = 1f;
				}
				else
				{
					progress = 0f;
				}
			}
			else
			{
				// Example: a rank starting at 10, with the next rank at 20, and 15 acquired
				// rescales to 0.5.
				progress = MathUtilities.RescaleToRange(rankStartsAtMacguffins, rankEndsAtMacGuffins, 0f, 1f, numberOfMacGuffinsAcquired, true);
			}
		}
	}
}
