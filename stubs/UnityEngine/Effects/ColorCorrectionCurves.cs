// Stand-in for the Standard Assets image effect ColorCorrectionCurves (global namespace, as the
// callers use it): its curves kept, nothing drawn.
using UnityEngine;

public class ColorCorrectionCurves : MonoBehaviour
{
	public AnimationCurve redChannel = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public AnimationCurve greenChannel = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public AnimationCurve blueChannel = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	/// <summary>The effect would rebuild its lookup texture from the curves; nothing is drawn here.</summary>
	public void UpdateParameters()
	{
	}
}
