using UnityEngine;

/// <summary>
/// Added by RendererExtensions.GetCopiedMaterial: destroys the renderer's copied material together
/// with its object, since Unity does not free material copies by itself.
/// </summary>
public class CleanUpCopiedMaterial : MonoBehaviour
{
	void OnDestroy()
	{
		// The shared material is the copy by now; reading .material here would make another.
		Destroy(GetComponent<Renderer>().sharedMaterial);
	}
}
