/*
 * Groups a moon's surface plane, candidate materials and rim-light plane.
 */
#region Using Statements
using System;
using UnityEngine;
#endregion

[Serializable()]
public class MoonVisualProperties
{
	public GameObject plane;
	public Material[] materialPrefabs;
	public GameObject rimLightPlane;
}
