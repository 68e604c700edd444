using UnityEngine;

/// <summary>
/// A pickup floating in space that the ship collects by touching it; it can home in on the ship
/// and poofs away once collected.
/// </summary>
public class PowerupController : MonoBehaviour
{
	public enum PowerupType
	{
		Pill,
		Heart,
		Present,
		PresentCrowbar,
		EngineVulnerable,
		StationEnable,
		PointOfInterest,
	}

	public delegate void Poofed(GameObject powerup);
	public event Poofed PoofEvent;

	public PowerupType type;
	public float healthRecharge;
	public bool moveTowardShip;
	public float speed;

	private GameObject ship;

	void Start()
	{
		ship = GameObject.FindWithTag("Ship");
	}

	void Update()
	{
		if (moveTowardShip && GameObjectUtilities.NotNullAndActive(ship))
		{
			transform.position = Vector3.MoveTowards(transform.position, ship.transform.position, speed * Time.deltaTime);
		}
	}

	/// <summary>
	/// Called once the ship has taken the powerup: tells listeners and removes it.
	/// </summary>
	public void Poof()
	{
		EventManager.SharedInstance.Raise(new PowerupHitShipEvent(gameObject));
		if (PoofEvent != null)
		{
			PoofEvent(gameObject);
		}
		Destroy(gameObject);
	}
}
