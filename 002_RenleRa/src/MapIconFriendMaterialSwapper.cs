/*
 * At start, replaces this renderer's material with the level theme's friend icon material, keeping
 * the old texture offset so the same sprite cell stays shown.
 */
using UnityEngine;

public class MapIconFriendMaterialSwapper : MonoBehaviour {

    // Private component references
    private Renderer selfRenderer;

    private void Awake() {
        selfRenderer = GetComponent<Renderer>();
    }

    private void Start() {
        Vector2 currentOffset = selfRenderer.material.GetTextureOffset("_MainTex");

        selfRenderer.material = GameObject.FindWithTag("LevelDetails").GetComponent<ThemeController>().friendIconMaterial;
        selfRenderer.material.SetTextureOffset("_MainTex", currentOffset);
    }

}
