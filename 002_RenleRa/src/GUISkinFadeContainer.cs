/*
 * Makes the button hover background pulse by rewriting the alpha of a private copy of a texture
 * each frame. The alpha is scaled from the sine of a phase that advances at fadeSpeed and wraps at
 * 2π. It expects a TimeScaleIndependentUpdate on the same GameObject.
 */
using UnityEngine;

public class GUISkinFadeContainer : GUISkinContainer
{
    [SerializeField] public float fadeSpeed;
    [SerializeField] public Texture2D animatedTexturePrefab;

    Texture2D texture;
    float fadeValue;
    TimeScaleIndependentUpdate independentUpdate;

    protected override void Awake() {
        base.Awake();

        texture = Instantiate(animatedTexturePrefab) as Texture2D;
        skin.button.hover.background = texture;

        independentUpdate = GetComponent<TimeScaleIndependentUpdate>();
    }

    void Update() {
        fadeValue = MathUtilities.CyclicClamp(fadeValue + independentUpdate.deltaTime * fadeSpeed, 2.0f * Mathf.PI);
        float alphaScale = MathUtilities.RescaleToRange(-1.0f, 0.0f, 0.4f, 1.0f, Mathf.Sin(fadeValue), true);

        // Reading the unchanged prefab pixels each frame keeps the scaling from compounding over
        // frames.
        Color[] colors = animatedTexturePrefab.GetPixels();

        for(int i = 0; i < colors.Length; i++) {
            Color color = colors[i];

            color.a *= alphaScale;

            colors[i] = color;
        }

        texture.SetPixels(colors);
        texture.Apply(false);
    }
}
