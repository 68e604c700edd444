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
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
	}
}
