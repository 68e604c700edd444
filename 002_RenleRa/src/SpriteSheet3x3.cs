/*
 * Shows one cell of a 3×3 sprite sheet by moving the main texture offset in thirds. Index 5 gives
 * x 5 % 3 = 2 → 0.667 and y 5 / 3 = 1 → 0.333. SetTexture(2, 1) also gives 5.
 */
using UnityEngine;

public class SpriteSheet3x3 : MonoBehaviour {

    public int textureIndex {
        get {
            return _textureIndex;
        }

        set {
            if (_textureIndex == value)
                return;

            _textureIndex = value;
            selfRenderer.material.SetTextureOffset("_MainTex", new Vector2((_textureIndex % 3) / 3.0f, (_textureIndex / 3) / 3.0f));
        }
    }

    private int _textureIndex;

    private Renderer selfRenderer;

    void Awake() {
        selfRenderer = GetComponent<Renderer>();
    }

    public void SetTexture(int xIndex, int yIndex) {
        textureIndex = yIndex * 3 + xIndex;
    }
}
