using UnityEngine;

/// <summary>
/// Told when a placeholder has been swapped for its replacement, before the placeholder is destroyed.
/// </summary>
public interface IPlaceholderReplacementNotificationHandler
{
	void PlaceholderReplaced(GameObject placeholder, GameObject replacement);
}
