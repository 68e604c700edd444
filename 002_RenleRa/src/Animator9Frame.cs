using UnityEngine;

/// <summary>
/// Plays the renderer's texture as a 3 x 3 sheet of nine frames, left to right and top to bottom,
/// showing each frame for animationSpeed seconds.
/// </summary>
public class Animator9Frame : MonoBehaviour
{
	public float animationSpeed = 0.1f;

	private Renderer selfRenderer;
	private int currentFrame;
	private float frameTime;

	void Start()
	{
		selfRenderer = GetComponent<Renderer>();
		selfRenderer.material.mainTextureScale = new Vector2(1f / 3f, 1f / 3f);
		showFrame();
	}

	void Update()
	{
		frameTime += Time.deltaTime;
		if (frameTime >= animationSpeed)
		{
			frameTime -= animationSpeed;
			currentFrame = (currentFrame + 1) % 9;
			showFrame();
		}
	}

	private void showFrame()
	{
		// Texture offsets count from the bottom, so the first row sits at 2/3.
		selfRenderer.material.mainTextureOffset = new Vector2((currentFrame % 3) / 3f, (2 - currentFrame / 3) / 3f);
	}
}
