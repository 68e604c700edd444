/*
 * Reveals a colour change on a mission-complete gear icon: AnimateIconColor gives an overlay plane
 * the target material, shows it, eases it from a 10×10 scale down to its authored scale over 0.5 s
 * with a cubic ease-out, hides it, then applies the colour to the icon's own plane. The iconColor
 * property reads and writes that plane's material directly, with no animation.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("MissionComplete/MissionCompleteGearIconController")]
public class MissionCompleteGearIconController : MonoBehaviour {
    public enum IconColor {
        White,
        Dark
    };

    private static readonly float ScaleInDuration = 0.5f;
    private static readonly Vector3 ScaleInStartScale = new Vector3(10, 10, 1);
    public Material whiteMaterial;
    public Material darkMaterial;
    public Renderer planeRenderer;
    public Transform animationPlaneTransform;

    /// <summary>
    /// Returns the started coroutine so callers can yield on it.
    /// </summary>
    public Coroutine AnimateIconColor(IconColor iconColor)
    {
        return StartCoroutine(animateIconColorCoroutine(iconColor));
    }

    IEnumerator animateIconColorCoroutine(IconColor iconColor)
    {
        var animationPlaneRenderer = animationPlaneTransform.GetComponent<Renderer>();

        setMaterial(animationPlaneRenderer, iconColor);

        animationPlaneRenderer.enabled = true;

        // Read before the tween, so the plane ends at its authored scale.
        Vector3 finalScale = animationPlaneTransform.localScale;

        yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(ScaleInDuration, (elapsedTime, deltaTime) => {
            animationPlaneTransform.localScale = MathUtilities.Ease(ScaleInStartScale, finalScale, elapsedTime, ScaleInDuration, true, MathUtilities.EaseOutCubic);
        }));

        animationPlaneRenderer.enabled = false;

        this.iconColor = iconColor;
    }

    void setMaterial(Renderer renderer, IconColor iconColor)
    {
        if (iconColor == IconColor.White) {
            renderer.material = whiteMaterial;
        } else {
            renderer.material = darkMaterial;
        }
    }

    public IconColor iconColor {
        get {
            var iconColor = IconColor.White;
            // Any material other than the white one reads as Dark.
            if (planeRenderer.material == whiteMaterial) {
                iconColor = IconColor.White;
            } else {
                iconColor = IconColor.Dark;
            }

            return iconColor;
        }
        set {
            setMaterial(planeRenderer, value);
        }
    }
}
