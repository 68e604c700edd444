using System;
using UnityEngine;

/// <summary>
/// Spin of a bullet's visual plane, in degrees per second.
/// </summary>
[Serializable]
public class BulletRotationProperties
{
	public float rotation;
	public GameObject rotationPlane;
}
