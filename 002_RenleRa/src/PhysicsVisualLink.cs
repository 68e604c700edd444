using UnityEngine;

/// <summary>
/// Keeps a visual proxy under the ship's contents that follows a physics object's local position.
/// </summary>
public class PhysicsVisualLink : MonoBehaviour {
	public Transform parentTransform;
	private Transform selfTransform;
	public float additionalZValue = 1;
	
	void Awake () {
		selfTransform = this.GetComponent<Transform>();
	}
	
	// Use this for initialization
	void Start () {
		//get the ship game object and set the visualProxy game object
		//to be child of the ShipContents container in the ship
		GameObject shipGameObject = GameObject.FindWithTag("Ship");
		ShipController shipController = shipGameObject.GetComponent<ShipController>();
		// Reparenting in Start lets the ship, found by tag, finish its own setup first.
		selfTransform.parent = shipController.shipContents.GetComponent<Transform>();
		
	}
	
	//update the self visual proxy transform to equal the parent transform
	//offset along z by additionalZValue
	void Update () {
		// Copies localPosition, so it lines up only when parentTransform shares the same parent
		// space; the z offset keeps the proxy behind or in front along z.
		selfTransform.localPosition = parentTransform.localPosition + Vector3.forward * additionalZValue;
	}
}
