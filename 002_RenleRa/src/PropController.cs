using UnityEngine;

/// <summary>
/// A tree or cave prop planted on a boulder: its plane shows the theme's prop material.
/// </summary>
public class PropController : MonoBehaviour
{
	public GameObject plane;

	/// <summary>
	/// Gives the plane the properties' material and raises it by yOffset; the plane's animator
	/// sways it only when the properties ask for it.
	/// </summary>
	public void ApplyPropProperties(PropProperties properties)
	{
		plane.GetComponent<Renderer>().material = properties.material;
		plane.GetComponent<Transform>().localPosition += Vector3.up * properties.yOffset;

		plane.GetComponent<Animator>().enabled = properties.sway;
	}
}
