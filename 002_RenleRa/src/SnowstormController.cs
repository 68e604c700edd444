using UnityEngine;

/// <summary>
/// A level-wide snowstorm whose wind pushes the ship, except while the ship is sheltered in a cave.
/// Caves can overlap, so shelters are counted.
/// </summary>
public class SnowstormController : MonoBehaviour
{
	/// <summary>
	/// The wind's push on the ship, as an acceleration.
	/// </summary>
	public Vector3 windAcceleration;

	private int shelterCount;

	public void EnterShelter()
	{
		shelterCount++;
	}

	public void ExitShelter()
	{
		shelterCount--;
	}

	void FixedUpdate()
	{
		if (shelterCount > 0)
			return;

		GameObject ship = GameObject.FindWithTag("Ship");
		if (ship != null && ship.activeSelf)
			ship.GetComponent<Rigidbody>().AddForce(windAcceleration, ForceMode.Acceleration);
	}
}
