/*
 * Slides a rainbow texture across its renderer by moving the main texture's horizontal offset:
 * Awake sets 0.5, and Appear either animates from 1 to -0.5 over 2 s after a 0.1 s wait or sets
 * -0.5 on the next frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("MissionComplete/MissionCompleteRainbowController")]
public class MissionCompleteRainbowController : MonoBehaviour
{
    private static readonly float RainbowStartDelay = 0.1f;
    private static readonly float RainbowAppearDuration = 2f;

    private Material rainbowMaterial;

    void Awake()
    {
        // Works on the shared material, so every renderer using it sees the same offset.
        rainbowMaterial = GetComponent<Renderer>().sharedMaterial;

        rainbowMaterial.SetTextureOffset("_MainTex", new Vector2(0.5f, 0f));
    }

    public void Appear(bool animated)
    {
        if (animated) {
            StartCoroutine(rainbowAppearCoroutine());
        } else {
            StartCoroutine(CoroutineUtilities.WaitForNextFrame(() => {
                rainbowMaterial.SetTextureOffset("_MainTex", new Vector2(-0.5f, 0f));
            }));
        }
    }

    IEnumerator rainbowAppearCoroutine()
    {
        rainbowMaterial.SetTextureOffset("_MainTex", new Vector2(1f, 0f));

        yield return new WaitForSeconds(RainbowStartDelay);

        yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(RainbowAppearDuration, (elapsedTime, deltaTime) => {
            // Example: 1 s into the slide the offset is Lerp(1, -0.5, 0.5) = 0.25.
            rainbowMaterial.SetTextureOffset("_MainTex", new Vector2(Mathf.Lerp(1f, -0.5f, elapsedTime / RainbowAppearDuration), 0f));
        }));
    }
}
