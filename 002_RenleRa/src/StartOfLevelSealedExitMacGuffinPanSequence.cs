/*
 * Runs a start-of-level camera tour. A single coroutine finds the level's sealed warp exit and the
 * mac-guffin tile nearest the ship. It then pauses, eases the camera mount to the exit, pauses,
 * eases it to the mac-guffin, pauses again, eases it back to where it began, and finally calls the
 * completion handler. The chosen mac-guffin's tracking object is exposed as a property. From the
 * six timing constants, the tour runs about 7.65 seconds, plus some overshoot on the last frame of
 * each move.
 */
using UnityEngine;
using System.Collections;

public class StartOfLevelSealedExitMacGuffinPanSequence : StartOfLevelSequence
{
	/// <summary>
	/// Assigned inside StartSequence itself, because a coroutine runs up to its first yield before
	/// StartCoroutine returns; it stays null before that call.
	/// </summary>
	public GameObject selectedMacGuffinTrackingObject { get; private set; }
	
	public override void StartSequence(System.Action completionHandler)
	{
		StartCoroutine(panSequence(completionHandler));
	}
	
	private IEnumerator panSequence(System.Action completionHandler)
	{
		CampaignLevelController levelController = GameObject.FindWithTag("CampaignLevel")
			.GetComponent<CampaignLevelController>();
		
		// Only the first exit tile position is used, and that tile must carry a SealedExitTile
		// with a sealedWarpExit.
		GameObject exitTile = levelController.tileMap.ContentAtTilePosition(levelController.exitTilePositions[0]);
		Transform sealedWarpExitTransform = exitTile.GetComponent<SealedExitTile>().sealedWarpExit.transform;
		
		Transform shipTransform = GameObject.FindWithTag("Ship").transform;
		Vector2 shipTilePosition = levelController.tileMap.TileAtWorldPosition(shipTransform.position)
			.GetComponent <LevelTileProperties>().tilePosition;
		
		// find closest mac-guffin
		Vector2? closestMacGuffinTilePosition = null;
		// A linear search by squared distance in tile coordinates; the strict less-than keeps the
		// first of several equally near positions. The level must list at least one mac-guffin
		// position, because Value is read below without a check.
		float smallestSqrDistance = Mathf.Infinity;
		foreach (Vector2 tilePosition in levelController.macGuffinTilePositions) {
			float sqrDistance = (tilePosition - shipTilePosition).sqrMagnitude;
			if (sqrDistance < smallestSqrDistance) {
				closestMacGuffinTilePosition = tilePosition;
				smallestSqrDistance = sqrDistance;
			}
		}
		GameObject closestMacGuffinTile = levelController.tileMap.ContentAtTilePosition(closestMacGuffinTilePosition.Value); 
		Transform macGuffinTrackingObjectTransform = closestMacGuffinTile.GetComponent<MacGuffinTileController>().trackingObject.transform;
		
		selectedMacGuffinTrackingObject = macGuffinTrackingObjectTransform.gameObject;
		
		// pause..
		yield return new WaitForSeconds(WaitTimeBeforeMovementToWarpExit);
		
		// start movement to sealed warp exit
		Transform cameraMountTransform = GameObject.FindWithTag("CameraMount").transform;
		
		// Captured after the first pause, so the final leg returns here rather than to wherever
		// the ship is by then.
		Vector3 initialCameraMountPosition = cameraMountTransform.position;
		
		float cameraMovementTimeElapsed = 0;
		while (cameraMovementTimeElapsed < CameraMovementTimeToWarpExit)
		{
			// Yielding before advancing applies each step on a new frame. The loop ends once
			// elapsed reaches the duration, so the last Ease call can receive an elapsed value
			// past it.
			yield return null;
			cameraMovementTimeElapsed += Time.deltaTime;
			
			// The exit's position is read every frame, so the eased path still ends on it if it
			// moves during the pan.
			cameraMountTransform.position = MathUtilities.Ease(initialCameraMountPosition, sealedWarpExitTransform.position, cameraMovementTimeElapsed, CameraMovementTimeToWarpExit, true, MathUtilities.EaseInOutCubic);
		}
		
		// pause..
		yield return new WaitForSeconds(WaitTimeBeforeMovmentToMacGuffin);
		
		// start movement to mac-guffin
		Vector3 priorCameraMountPosition = cameraMountTransform.position;
		
		cameraMovementTimeElapsed = 0;
		while (cameraMovementTimeElapsed < CameraMovementTimeToMacGuffin)
		{
			yield return null;
			cameraMovementTimeElapsed += Time.deltaTime;
			
			cameraMountTransform.position = MathUtilities.Ease(priorCameraMountPosition, macGuffinTrackingObjectTransform.position, cameraMovementTimeElapsed, CameraMovementTimeToMacGuffin, true, MathUtilities.EaseInOutCubic);
		}
		
		// pause..
		yield return new WaitForSeconds(WaitTimeBeforeReturningToShip);
		
		// start movment back to ship
		priorCameraMountPosition = cameraMountTransform.position;
		
		cameraMovementTimeElapsed = 0;
		while (cameraMovementTimeElapsed < CameraMovementTimeToShip)
		{
			yield return null;
			cameraMovementTimeElapsed += Time.deltaTime;
			
			cameraMountTransform.position = MathUtilities.Ease(priorCameraMountPosition, initialCameraMountPosition, cameraMovementTimeElapsed, CameraMovementTimeToShip, true, MathUtilities.EaseInOutCubic);
		}
		
		// invoke completion handler
		if (completionHandler != null) {
			completionHandler();
		}
	}

	/// <summary>
	/// Values are in seconds; waits and moves alternate in declaration order: 0.45 wait, 1.3 move,
	/// 1.3 wait, 1.3 move, 2.0 wait, 1.3 move.
	/// </summary>
	private static readonly float WaitTimeBeforeMovementToWarpExit = 0.45f;
	private static readonly float CameraMovementTimeToWarpExit = 1.3f;

	private static readonly float WaitTimeBeforeMovmentToMacGuffin = 1.3f;
	private static readonly float CameraMovementTimeToMacGuffin = 1.3f;

	private static readonly float WaitTimeBeforeReturningToShip = 2.0f;
	private static readonly float CameraMovementTimeToShip = 1.3f;
}
