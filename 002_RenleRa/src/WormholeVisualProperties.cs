using System;
using UnityEngine;

/// <summary>
/// How the wormhole tunnel looks at one end of its ramp: resting or travelling.
/// </summary>
[Serializable]
public class WormholeVisualProperties
{
	public Vector2 bgCylinderTextureSpeed;
	public Vector2 fogCylinderTextureSpeed;
	public Vector2 bgCylinderTiling;
	public float endFunnelBurn;
	public float endFunnelStationaryBurn;
}
