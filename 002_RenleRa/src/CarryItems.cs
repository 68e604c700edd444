using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks up the nearest loose item the player touches and drops it again with the use button;
/// a carried item rides above the player between its hands and may change the player's speed.
/// </summary>
public class CarryItems : PlayerScript
{
	public enum CarryState
	{
		Empty,
		Carrying,
	}

	public GameObject hand1;
	public GameObject hand2;
	public Transform itemHoldPoint;

	public bool useItem { get; set; }
	public Vector3 inputDirection { get; set; }

	public CarryState currentCarryState { get; private set; }
	public GameObject availableItem { get; private set; }

	/// <summary>
	/// The frame the use button last picked up or dropped an item, so the same press does not
	/// also take a station.
	/// </summary>
	public int lastUseFrame { get; private set; }

	private static readonly float DropTossSpeed = 3f;

	private List<ItemController> touchingItems = new List<ItemController>();
	private ItemController carriedItem;

	void Update()
	{
		availableItem = findAvailableItem();

		if (useItem && playerInputController.isPlayerState(PlayerState.Move))
		{
			if (currentCarryState == CarryState.Carrying)
			{
				dropItem();
				lastUseFrame = Time.frameCount;
			}
			else if (availableItem != null)
			{
				PickUpItem(availableItem, false);
				lastUseFrame = Time.frameCount;
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		ItemController item = itemFor(other);
		if (item != null && !touchingItems.Contains(item))
		{
			touchingItems.Add(item);
		}
	}

	void OnTriggerExit(Collider other)
	{
		ItemController item = itemFor(other);
		if (item != null)
		{
			touchingItems.Remove(item);
		}
	}

	/// <summary>
	/// Unless forced, only a loose item is taken and only with empty hands; a forced pickup first
	/// drops whatever is carried.
	/// </summary>
	public void PickUpItem(GameObject item, bool force)
	{
		ItemController itemController = item.GetComponent<ItemController>();
		if (!force && (currentCarryState != CarryState.Empty || itemController.itemState != ItemState.Dropped))
		{
			return;
		}
		if (currentCarryState == CarryState.Carrying)
		{
			dropItem();
		}

		carriedItem = itemController;
		itemController.itemState = ItemState.Held;
		itemController.hand1 = hand1;
		itemController.hand2 = hand2;
		itemController.parent = itemHoldPoint;
		itemController.lastHeldPlayerNumber = playerController.Number;
		playerController.playerSpeedStack.Push(item, itemController.playerSpeedMultiplier);
		currentCarryState = CarryState.Carrying;

		if (item.GetComponent<CrystalController>() != null)
		{
			EventManager.SharedInstance.Raise(new PlayerPickedUpPowerupEvent(gameObject, item));
		}
	}

	/// <summary>
	/// The item falls from where it is held, tossed a little the way the player pushes.
	/// </summary>
	private void dropItem()
	{
		ItemController itemController = carriedItem;
		carriedItem = null;
		currentCarryState = CarryState.Empty;

		itemController.itemState = ItemState.Dropped;
		itemController.hand1 = null;
		itemController.hand2 = null;
		itemController.parent = null;
		itemController.GetComponent<Rigidbody>().velocity = new Vector3(inputDirection.x * DropTossSpeed, 0f, 0f);
		playerController.playerSpeedStack.Remove(itemController.gameObject);

		if (itemController.GetComponent<CrystalController>() != null)
		{
			EventManager.SharedInstance.Raise(new PlayerDroppedPowerupEvent(gameObject, itemController.gameObject));
		}
	}

	/// <summary>
	/// The nearest touched item that is loose and can still be touched.
	/// </summary>
	private GameObject findAvailableItem()
	{
		touchingItems.RemoveAll(delegate(ItemController item) { return item == null; });

		GameObject nearest = null;
		float nearestSquareDistance = float.PositiveInfinity;
		foreach (ItemController item in touchingItems)
		{
			float squareDistance = (item.transform.position - selfTransform.position).sqrMagnitude;
			if (item.itemState == ItemState.Dropped && item.collidersEnabled && squareDistance < nearestSquareDistance)
			{
				nearest = item.gameObject;
				nearestSquareDistance = squareDistance;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Items are touched through their child named Checker, the same child ItemController looks up.
	/// </summary>
	private ItemController itemFor(Collider other)
	{
		if (other.name != "Checker")
		{
			return null;
		}
		return other.GetComponentInParent<ItemController>();
	}
}
