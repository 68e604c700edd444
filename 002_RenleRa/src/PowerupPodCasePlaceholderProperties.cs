/*
 * Copies buttonSide, powerupMaterial and powerupPrefab onto the PowerupPodCaseButtonController of
 * whatever replaces this placeholder. Notifications about other placeholders are ignored by the
 * equality check.
 */
using UnityEngine;

public class PowerupPodCasePlaceholderProperties : MonoBehaviour, IPlaceholderReplacementNotificationHandler
{
	public PowerupPodCaseButtonController.ButtonSide buttonSide;
	public Material powerupMaterial;
	public GameObject powerupPrefab;

	public void PlaceholderReplaced(GameObject placeholder, GameObject replacement)
	{
		if (placeholder == gameObject)
		{
			var podCaseButtonController = replacement.GetComponent<PowerupPodCaseButtonController>();
			podCaseButtonController.buttonSide = buttonSide;
			podCaseButtonController.powerupMaterial = powerupMaterial;
			podCaseButtonController.powerupPrefab = powerupPrefab;
		}
	}
}
