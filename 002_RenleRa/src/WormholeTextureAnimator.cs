using UnityEngine;

/// <summary>
/// Scrolls a tunnel cylinder's texture at textureSpeed (offset units per second).
/// </summary>
public class WormholeTextureAnimator : MonoBehaviour
{
	public Vector2 textureSpeed;

	private Vector2 offset;

	void Update()
	{
		offset += textureSpeed * Time.deltaTime;
		// Offsets wrap at 1, so keeping the fraction avoids precision loss over time.
		offset = new Vector2(offset.x % 1f, offset.y % 1f);
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
	}
}
