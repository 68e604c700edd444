/*
 * Holds only inspector-set data: a GUI skin, four audio clips, a text color and three timeout
 * values. It has no methods.
 */
using UnityEngine;

public class HighScoreController : MonoBehaviour
{
	public GUISkin guiSkin;
	
	public AudioClip changeInitial;
	public AudioClip selectInitial;
	public AudioClip cancelInitial;
	public AudioClip finishName;
	
	public Color textColor;
	
	public float displayCurrentScoreTimeout;
	public float displayHighScoreTimeout;
	public float inputTimeout;
}
