/*
 * Reveals a colour change on a MacGuffin icon with three colours: AnimateIconColor shows an
 * overlay plane in the target material, eases it from 10×10 down to its authored scale over 0.5 s
 * with a cubic ease-out, hides it, and then switches the icon's plane to that material. The
 * iconColor property maps the plane's material to a colour and back without animation.
 */
using UnityEngine;
using System.Collections;

public class MissionCompleteMacGuffinIconController : MonoBehaviour
{
    public enum IconColor
    {
        White,
        Grey,
        Dark
    };

    private static readonly float ScaleInDuration = 0.5f;
    private static readonly Vector3 ScaleInStartScale = new Vector3(10, 10, 1);

    public Material whiteMaterial;
    public Material greyMaterial;
    public Material darkMaterial;
    public Renderer planeRenderer;
    public Transform animationPlaneTransform;

    /// <summary>
    /// Callers can yield on the returned coroutine to wait for the colour to land.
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

        // Captured before the tween so the overlay returns to its authored size.
        Vector3 finalScale = animationPlaneTransform.localScale;

        yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(ScaleInDuration, (elapsedTime, deltaTime) => {
            animationPlaneTransform.localScale = MathUtilities.Ease(ScaleInStartScale, finalScale, elapsedTime, ScaleInDuration, true, MathUtilities.EaseOutCubic);
        }));

        animationPlaneRenderer.enabled = false;

        this.iconColor = iconColor;
    }

    /// <summary>
    /// White and Grey map to their own materials; any other value falls through to the dark one.
    /// </summary>
    void setMaterial(Renderer renderer, IconColor iconColor)
    {
        if (iconColor == IconColor.White) {
            renderer.material = whiteMaterial;
        } else if (iconColor == IconColor.Grey) {
            renderer.material = greyMaterial;
        } else {
            renderer.material = darkMaterial;
        }
    }

    public IconColor iconColor {
        get {
            IconColor iconColor;
            // A material matching neither white nor grey reads as Dark.
            if (planeRenderer.material == whiteMaterial) {
                iconColor = IconColor.White;
            } else if (planeRenderer.material == greyMaterial) {
                iconColor = IconColor.Grey;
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
