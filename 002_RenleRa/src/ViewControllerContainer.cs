/*
 * Positions itself vertically from the height of its last active child, recomputing each frame in
 * Update and when values change in the editor through OnValidate. The result is kept in
 * calculatedAnchoredPosition, so views can read it to cancel this offset.
 */
using UnityEngine;

public class ViewControllerContainer : MonoBehaviour {

    public enum VerticalAlignment {Top, Middle, Bottom};
    public VerticalAlignment verticalAlignment;
    /// <summary>
    /// Gap from the chosen edge for Top and Bottom, and the y value itself for Middle.
    /// </summary>
    public float offset = 0;
    public Vector2 calculatedAnchoredPosition {
        get;
        private set;
    }
    RectTransform selfRectTransform;
    static readonly float HalfScreenHeight = 540f;

    void Awake() {
        this.selfRectTransform = this.GetComponent<RectTransform>();
    }

    void Start() {
    }

    void Update() {
        int childCount = this.transform.childCount;
        if (childCount > 0) {
            // Walks children from last to first, so the active child latest in sibling order sets
            // the position; with none active, the position is left unchanged. Every child must
            // have a RectTransform.
            for (int i = childCount - 1; i >= 0; i--) {
                RectTransform child = this.transform.GetChild(i) as RectTransform;
                if (child.gameObject.activeSelf) {
                    if (this.verticalAlignment == VerticalAlignment.Top) {
                        // Top: a 400-high child with offset 20 gives 540 - 200 - 20 = 320.
                        this.calculatedAnchoredPosition = new Vector2(0, HalfScreenHeight - (child.sizeDelta.y * 0.5f) - this.offset);
                    }
                    else if (this.verticalAlignment == VerticalAlignment.Middle) {
                        this.calculatedAnchoredPosition = new Vector2(0, this.offset);
                    }                    
                    else if (this.verticalAlignment == VerticalAlignment.Bottom) {
                        // Bottom: the same child gives 200 - 540 + 20 = -320.
                        this.calculatedAnchoredPosition = new Vector2(0, (child.sizeDelta.y * 0.5f) - HalfScreenHeight + this.offset);
                    }

                    this.selfRectTransform.anchoredPosition = this.calculatedAnchoredPosition;
                    return;
                }
            }
        }
    }

    void OnValidate() {
        // Fetched again because Awake may not have run when the editor calls OnValidate.
        this.selfRectTransform = this.GetComponent<RectTransform>();

        int childCount = this.transform.childCount;
        if (childCount > 0) {
            for (int i = childCount - 1; i >= 0; i--) {
                RectTransform child = this.transform.GetChild(i) as RectTransform;
                if (child.gameObject.activeSelf) {
                    if (this.verticalAlignment == VerticalAlignment.Top) {
                        this.calculatedAnchoredPosition = new Vector2(0, HalfScreenHeight - (child.sizeDelta.y * 0.5f) - this.offset);
                    }
                    else if (this.verticalAlignment == VerticalAlignment.Middle) {
                        this.calculatedAnchoredPosition = new Vector2(0, this.offset);
                    }                    
                    else if (this.verticalAlignment == VerticalAlignment.Bottom) {
                        this.calculatedAnchoredPosition = new Vector2(0, (child.sizeDelta.y * 0.5f) - HalfScreenHeight + this.offset);
                    }

                    this.selfRectTransform.anchoredPosition = this.calculatedAnchoredPosition;
                    return;
                }
            }
        }
    }

}
