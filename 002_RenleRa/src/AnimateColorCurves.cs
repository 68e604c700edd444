/*
 * Animates a color-correction effect by moving one middle key, at input 0.5, on each of three
 * channel curves, blending from one entry of colors to the next over timeBetweenColors seconds.
 * Start clamps the curves, hands them to the ColorCorrectionCurves component and adds the middle
 * keys, whose indices later calls need. Update leaves the keys alone until StartColors sets
 * started, then advances currentColor after each interval until the last pair is done.
 * UpdateParameters is sent every frame so the effect rebuilds from the curves.
 */
using UnityEngine;

[RequireComponent(typeof(ColorCorrectionCurves))]
public class AnimateColorCurves : MonoBehaviour
{
	public Vector3[] colors;
	public AnimationCurve curveR;
	public AnimationCurve curveG;
	public AnimationCurve curveB;
	
	public float timeBetweenColors = 60;
	
	/// <summary>
	/// Indices of the middle keys; MoveKey returns the key's new index, so each call result is
	/// stored back here.
	/// </summary>
	private int indexR, indexG, indexB;
	private float timer;
	private bool started;
	
	private int currentColor;
	
	private ColorCorrectionCurves curvesScript;
	 
	void Start()
	{
		curvesScript = GetComponent<ColorCorrectionCurves>();

		curveR.postWrapMode = WrapMode.Clamp;
		curveR.preWrapMode = WrapMode.Clamp;
		curveG.postWrapMode = WrapMode.Clamp;
		curveG.preWrapMode = WrapMode.Clamp;
		curveB.postWrapMode = WrapMode.Clamp;
		curveB.preWrapMode = WrapMode.Clamp;
		
		curvesScript.redChannel = curveR;
		curvesScript.greenChannel = curveG;
		curvesScript.blueChannel = curveB;

		// add middle keys
		indexR = curveR.AddKey(0.5f, 0.5f);
		indexG = curveG.AddKey(0.5f, 0.5f);
		indexB = curveB.AddKey(0.5f, 0.5f);
	}
 
	void Update()
	{
		if (started)
		{
			if (currentColor < colors.Length - 1)
			{
				// move middle keys
				indexR = curveR.MoveKey(indexR, new Keyframe(0.5f, tween(colors[currentColor][0], colors[currentColor + 1][0], timer / timeBetweenColors)));
				// update that key's tangents - you always want to do this after you call MoveKey
				curveR.SmoothTangents(indexR, 0);
				indexG = curveG.MoveKey(indexG, new Keyframe(0.5f, tween(colors[currentColor][1], colors[currentColor + 1][1], timer / timeBetweenColors)));
				curveG.SmoothTangents(indexG, 0);
				indexB = curveB.MoveKey(indexB, new Keyframe(0.5f, tween(colors[currentColor][2], colors[currentColor + 1][2], timer / timeBetweenColors)));
				curveB.SmoothTangents(indexB, 0);
		
				// Timer grows after the keys are set, so the first frame of each pair uses weight
				// 0, which is exactly the current color.
				timer += Time.deltaTime;
		
				// With timeBetweenColors 60 and three colors, pairs 0→1 and 1→2 each take about 60
				// seconds. Once currentColor reaches 2, the branch above stops running and the
				// keys keep their last blended values.
				if (timer > timeBetweenColors)
				{
					timer = 0;
					currentColor++;
				}
			}
		}
		curvesScript.SendMessage("UpdateParameters");
	}
 
	public void StartColors()
	{
		started = true;
	}
	
	/// <summary>
	/// Linear blend: weight 0 gives value1 and weight 1 gives value2, e.g. (0.2, 0.8, 0.5) gives
	/// 0.5.
	/// </summary>
	private float tween(float value1, float value2, float weight)
	{
		return value1 * (1 - weight) + value2 * weight;
	}
}
