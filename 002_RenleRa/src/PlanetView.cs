using UnityEngine;

/// <summary>
/// The looks of a planet; once its friends are freed it shows its rainbow.
/// </summary>
public class PlanetView : MonoBehaviour
{
	public GameObject rainbow;

	public void ShowLiberation()
	{
		rainbow.SetActive(true);
	}
}
