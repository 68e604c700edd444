/*
 * Finds spawn points and collision tests against the tagged ship and terrain.
 * ChooseRandomPointOnScreenNotCollidingWithTerrain samples points in the camera's visible area,
 * shrunk by a fraction of its size, and returns null only when there is no active ship.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoversUtilities
{
	private static readonly float ShipCheckOffset = 3f;
	private static readonly float TerrainCheckOffset = 2f;

	public static Vector3? ChooseRandomPointOnScreenNotCollidingWithTerrain(float pointRandomizationRadius, float screenRectInsetFactor)
	{
		Vector3? points = null;

		GameObject ship = GameObject.FindWithTag("Ship");
		if (ship == null || !ship.activeSelf) {
			return null;
		}

		Vector3 shipPosition = ship.transform.position;
		float shipRadius = ship.GetComponent<ShipController>().radius;

		// Example: ship radius 1, randomization radius 2 and offset 3 give a minimum distance of
		// 6, compared squared as 36 to avoid a square root.
		float sqrMinimumShipDistance = (shipRadius + pointRandomizationRadius + ShipCheckOffset) * (shipRadius + pointRandomizationRadius + ShipCheckOffset);
		Rect randomizationRect = CameraUtilities.OrthographicScreenBoundsInWorldSpace(Camera.main);
		randomizationRect = MathUtilities.InsetRect(randomizationRect, randomizationRect.width * screenRectInsetFactor, randomizationRect.height * screenRectInsetFactor);

		// Keeps sampling, with no attempt limit, until a point passes both the ship and terrain
		// checks.
		while (!points.HasValue) {
			Vector3 point = MathUtilities.RandomPointInsideRect(randomizationRect);
			if ((point - shipPosition).sqrMagnitude <= sqrMinimumShipDistance) {
				continue;
			}

			// The terrain sphere is padded by TerrainCheckOffset beyond the randomization radius.
			if (Physics.CheckSphere(point, pointRandomizationRadius + TerrainCheckOffset, TerrainFinder.LayerUtility.DefaultTerrainLayerMask)) {
				continue;
			}

			points = point;
		}

		return points;
	}

	public static bool PointCollidesWithShip(Vector3 point, float clearanceRadius)
	{
		GameObject ship = GameObject.FindWithTag("Ship");
		if (ship == null || !ship.activeSelf) {
			return false;
		}

		// Measures only from the ship's centre, and a point exactly at the clearance distance does
		// not collide.
		return (point - ship.GetComponent<Transform>().position).sqrMagnitude < clearanceRadius * clearanceRadius;
	}

	public static bool PointCollidesWithTerrain(Vector3 point, float clearanceRadius)
	{
		return Physics.CheckSphere(point, clearanceRadius, 1 << LayerMask.NameToLayer("Terrain"));
	}
}
