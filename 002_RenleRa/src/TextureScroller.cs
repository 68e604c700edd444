/*
 * Scrolls a renderer's main texture offset at a constant speed per second. Each frame the offset
 * is kept small by dropping whole units, and it is written to the renderer's own material
 * instance.
 */
using UnityEngine;

public class TextureScroller : MonoBehaviour {
    public Vector2 speed;
    private Vector2 offset;
    private Renderer selfRenderer;

    private void Awake() {
        selfRenderer = GetComponent<Renderer>();
    }

    private void Start () {
        offset = selfRenderer.material.GetTextureOffset("_MainTex");
    }

    private void Update () {
        offset += speed * Time.deltaTime;
        float x = offset.x, y = offset.y;
        float wrapFactorX = Mathf.Abs (x);
        float wrapFactorY = Mathf.Abs (offset.y);
        // Truncate removes the whole part and keeps the sign: 1.3 becomes 0.3, and -1.3 becomes
        // -0.3. Wrapping happens only when the magnitude exceeds 1, so exactly 1.0 is kept as it
        // is.
        if( wrapFactorX > 1 ) {
            x -= (float)System.Math.Truncate( x );
        }
        if( wrapFactorY > 1 ) {
            y -= (float)System.Math.Truncate( y );
        }
        offset = new Vector2 (x, y);
        selfRenderer.material.SetTextureOffset( "_MainTex", offset );
    }
}
