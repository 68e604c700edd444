/*
 * While its Selectable is the EventSystem's current selection, pulses the selectable's highlighted
 * color and the graphics' colors back and forth between their originals and highlight colors. Each
 * sweep lasts duration seconds of pausable unscaled time. Awake caches the original colors, and
 * once the selection moves away, a single frame restores them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TimeScaleIndependentSelectableColor : TimeScaleIndependentUpdate {

    public Selectable selectable;
    public Graphic[] graphics;
    public Color highlightedGraphicsColor;
    public float duration;

    private enum State {
        Ping, Pong
    }

    private float elapsedTime;
    private Color cachedSelectableHighlightedColor;
    private Color[] cachedGraphicsColor;
    private State currentState;
    private bool isSelected;

    protected override void Awake() {
        // The cache is needed because Update overwrites highlightedColor every frame, so the live
        // value no longer holds the original.
        cachedSelectableHighlightedColor = selectable.colors.highlightedColor;
        cachedGraphicsColor = new Color[graphics.Length];
        for (int i = 0; i < graphics.Length; ++i)
            cachedGraphicsColor[i] = graphics[i].color;
    }

    protected override void Update() {
        base.Update();

        if (EventSystem.current.currentSelectedGameObject == selectable.gameObject) {
            elapsedTime += deltaTime;
            isSelected = true;
            if(elapsedTime >= duration) {
                elapsedTime = 0;
                // Ping eases from original to highlight, and Pong eases back. When elapsedTime
                // reaches duration it resets to 0 and the direction flips.
                currentState = (currentState == State.Ping) ? State.Pong : State.Ping;
            }

            Color source;
            Color end;
            //update the selectable
            if (currentState == State.Ping) {
                // normalColor is read live because this code never changes it.
                source = selectable.colors.normalColor;
                end = cachedSelectableHighlightedColor;
            } else {
                source = cachedSelectableHighlightedColor;
                end = selectable.colors.normalColor;
            }

            var colors = selectable.colors;
            var interpolatedColor = easeColor(elapsedTime, source, end, duration);
            colors.highlightedColor = interpolatedColor;
            selectable.colors = colors;

            //update the graphics
            for (int i = 0; i < graphics.Length; ++i) {
                if (currentState == State.Ping) {
                    source = cachedGraphicsColor[i];
                    end = highlightedGraphicsColor;
                } else {
                    source = highlightedGraphicsColor;
                    end = cachedGraphicsColor[i];
                }

                graphics[i].color = easeColor(elapsedTime, source, end, duration);
            }

        } else if (isSelected) {
            // isSelected makes the restore happen only once, on the first frame after deselection.
            isSelected = false;

            //update the selectable
            var colors = selectable.colors;
            colors.highlightedColor = cachedSelectableHighlightedColor;
            selectable.colors = colors;

            //update the graphics
            for (int i = 0; i < graphics.Length; ++i) {
                graphics[i].color = cachedGraphicsColor[i];
            }
        }
    }

    private static Color easeColor(float elapsedTime, Color startColor, Color endColor, float duration) {
        // Each channel, alpha included, is eased separately with the cubic in-out curve over
        // duration.
        var color = new Color();
        color.r = MathUtilities.EaseInOutCubic(elapsedTime, startColor.r, endColor.r, duration);
        color.g = MathUtilities.EaseInOutCubic(elapsedTime, startColor.g, endColor.g, duration);
        color.b = MathUtilities.EaseInOutCubic(elapsedTime, startColor.b, endColor.b, duration);
        color.a = MathUtilities.EaseInOutCubic(elapsedTime, startColor.a, endColor.a, duration);
        return color;
    }
}
