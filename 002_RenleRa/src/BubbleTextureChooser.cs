using UnityEngine;

/// <summary>
/// Shows the control bubble's texture for its action and player on the bubble's renderer.
/// </summary>
public class BubbleTextureChooser : MonoBehaviour
{
	public Renderer bubbleRenderer;
	/// <summary>
	/// One texture per ControlBubbleController.BubbleType, in the enum's order, for each player.
	/// </summary>
	public Texture[] player1Textures;
	public Texture[] player2Textures;

	public void Setup(ControlBubbleController.BubbleType bubbleType, PlayerNumber playerNumber)
	{
		Texture[] textures = playerNumber == PlayerNumber.Player2 ? player2Textures : player1Textures;
		bubbleRenderer.material.mainTexture = textures[(int)bubbleType];
	}
}
