using UnityEngine;

/// <summary>
/// Base class for items that can fall down through the ship and be picked up
/// by the player(s)
/// </summary>
public class ItemController : MonoBehaviour {

	//In Unity Inspector
	public string itemNameKey; //key of the name of the item in the string tables
	public float gravity; //downward force pulling the item towards the ground
	public GameObject visual; //the visual representation of the item
	public float visualOffsetY; //a constant offset the visual will hover over the item's body
	public GameObject itemNamePopupPrefab;
	public PlayerSpeedMultiplier playerSpeedMultiplier; //multiplies player speed when held
	
	//Private
	protected bool grounded; //whether the item is on the ground
	protected Collider itemCollider; //the collider that holds the item in the Interior Directory
	protected Collider checkerCollider; //the collider that holds the item in the Item Checker directory
	protected GameObject ship;
	private ShipController shipController;
	protected bool updating = true;

    //Cached
    private Transform selfTransform;
    private Rigidbody selfRigidbody;
    private Transform visualTransform;

    //Property
    public float maxFallSpeed = 17;
    public GameObject hand1 { get; set; }
    public GameObject hand2 { get; set; }
    public Transform parent { get; set; }
    public ItemState itemState { get; set; }
    public PlayerNumber lastHeldPlayerNumber { get; set; }

    public bool showPopup { get { return _showPopup; } set { _showPopup = value; } }
    public bool collidersEnabled {
        get {
            // True while either collider is on; SetCollidersEnabled always sets both together.
            return itemCollider.enabled || checkerCollider.enabled;
        }
    }
    //Private
    private bool _showPopup = true;

    /// <summary>
    /// Needs children named ItemCollider and Checker and a visual; without them Awake throws.
    /// </summary>
    protected virtual void Awake()
    {
        // cache objects
        selfTransform = GetComponent<Transform>();
        selfRigidbody = GetComponent<Rigidbody>();

        // cache objects for visual
        visualTransform = visual.GetComponent<Transform>();

        // cache objects for colliders
        itemCollider = selfTransform.FindChild("ItemCollider").gameObject.GetComponent<Collider>();
        checkerCollider = selfTransform.FindChild("Checker").gameObject.GetComponent<Collider>();

        // init
        lastHeldPlayerNumber = PlayerNumber.PlayerNone;
    }

    protected virtual void Start() {
        // cache because we don't know when items are initialized compared to the ship
        ship = GameObject.FindWithTag("Ship");
		// Assumes a ship with the Ship tag exists when the item starts; the lookup is not
		// null-checked.
		shipController = ship.GetComponent<ShipController> ();

        // put the visual inside of the shipContents instead of this being the child of the shipContents for better sorting
        visualTransform.parent = shipController.shipContents.transform;

        // update the visual position (necessary with the new hierarchy)
        visualTransform.localPosition = new Vector3(
            selfTransform.localPosition.x + selfTransform.parent.localPosition.x,
            selfTransform.localPosition.y + selfTransform.parent.localPosition.y + visualOffsetY,
            visualTransform.position.z
        );

		// check show popup and make the item show its name label
		if (showPopup && itemNameKey != null && itemNameKey.Length > 0)
		{
#pragma warning disable 618
			GameObject itemNamePopup = (GameObject)Instantiate(itemNamePopupPrefab, visualTransform.position + new Vector3(0f, 1.4f, 2f), Quaternion.identity);
#pragma warning restore 618
            itemNamePopup.GetComponent<TextMesh>().text = Localizer.SharedInstance.GetStringValue(itemNameKey);
			itemNamePopup.transform.parent = ship.transform;
		}
    }

    //constantly pull down the item until it hits the ground, or if it's held - zero the velocity
    protected virtual void FixedUpdate() {
		// SetUpdating(false) stops all forced motion, including the drag below.
		if(updating) {
			if(!grounded && this.itemState == ItemState.Dropped) {
				float yVelocity = selfRigidbody.velocity.y;
				// Gravity is added only while falling slower than maxFallSpeed, which caps the
				// fall at about 17 by default.
				if(yVelocity > -maxFallSpeed)
					selfRigidbody.AddForce(0f, -gravity, 0f, ForceMode.Acceleration);

			} else {
				//Exert drag on an object
				if(selfRigidbody.velocity.magnitude > 0.25f)
					selfRigidbody.velocity *= 0.5f;
				else
					selfRigidbody.velocity = Vector3.zero;
			}
		}
    }
	
	// reposition every frame
    private void LateUpdate()
    {
        // While held, the visual centers between both hands, and the body follows the carrier's
        // parent transform.
        if(hand1 != null && hand2 != null && itemState == ItemState.Held) {
            visualTransform.position = new Vector3((hand1.transform.position.x + hand2.transform.position.x)*0.5f,
                                        (hand1.transform.position.y + hand2.transform.position.y)*0.5f + visualOffsetY, visualTransform.position.z);

            selfRigidbody.MovePosition(parent.position);

        } else if(itemState == ItemState.Dropped) {
            visualTransform.localPosition = new Vector3(selfTransform.localPosition.x + selfTransform.parent.localPosition.x,
			                                                  selfTransform.localPosition.y + selfTransform.parent.localPosition.y + visualOffsetY, visualTransform.localPosition.z);
        } else if(itemState == ItemState.Socketed) {
            visualTransform.localPosition = new Vector3(selfTransform.localPosition.x + selfTransform.parent.localPosition.x,
			                                                  selfTransform.localPosition.y + selfTransform.parent.localPosition.y + visualOffsetY, visualTransform.localPosition.z);
        }
    }

    //Determines when the item has hit the ground
    private void OnCollisionEnter(Collision collision) {
        // Colliders are matched by object name, so renaming the floor or platform meshes breaks
        // grounding.
        if(collision.collider.name == "ShipInteriorMesh" || collision.collider.name == "ThinPlatform") {
            //The item should only be grounded when landing on top of the floor
            if(collision.contacts[0].normal.y >= 0.5f) {
                grounded = true;
            }
        }
    }

    // if the item has left the ground
    private void OnCollisionExit(Collision collision) {
        // Leaving any floor collider ungrounds the item, even if it still touches another.
        if(collision.collider.name == "ShipInteriorMesh" || collision.collider.name == "ThinPlatform") {
            grounded = false;
        }
    }

    /// <summary>
    /// Turns the item's colliders on and off
    /// </summary>
    public void SetCollidersEnabled(bool enabled) {
        itemCollider.GetComponent<Collider>().enabled = enabled;
        checkerCollider.GetComponent<Collider>().enabled = enabled;
    }

    ///<summary>
    /// Set whether or not the item's rigidbody is updating
    ///</summary>
    public void SetUpdating(bool enabled) {
        updating = enabled;
        // The velocity is zeroed before the body goes kinematic, so re-enabling it starts from
        // rest.
        if(!enabled)
            selfRigidbody.velocity = Vector3.zero;
        selfRigidbody.isKinematic = !enabled;
    }
}//end class
