/*
 * Places the warp exit wherever the ship is at the moment CreateWarpExit is called.
 */
using UnityEngine;

public class ShipLocationExitTile : ExitTile {

	private Transform shipTransform;

	private void Start() {
		shipTransform = GameObject.FindWithTag("Ship").transform; 
	}
	 
	public override void CreateWarpExit() {
		CreateWarpExit(shipTransform.position);
	}
}
