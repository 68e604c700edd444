using UnityEngine;

/// <summary>
/// Renders ship health by shifting this object's own material instance across a texture atlas.
/// </summary>
public class HealthDisplay : MonoBehaviour
{
    private HealthAndDamageNew healthAndDamage;

    private Material selfMaterial;

    void Start()
    {
        GameObject ship = GameObject.FindWithTag("Ship");
        healthAndDamage = ship.GetComponent<HealthAndDamageNew>();

        // Reading .material gives this renderer its own copy, so the offset change does not touch
        // other objects using the same material.
        selfMaterial = GetComponent<Renderer>().material;
    }

    void Update()
    {
        // Health is scaled by 2.56 to give a tile index, capped at the last tile so health 100 maps to 255.
        int displayHealthTexture = Mathf.Min((int) (healthAndDamage.health * 2.56f), 255); //256 textures to choose from + number offset of 1/10 a health point

        // Picks one tile of a 16x16 atlas; e.g. health 50 gives index 128, so u offset 1 - 129 %
        // 16 / 16 = 0.9375 and v offset 8 / 16 = 0.5.
        Vector2 uv = new Vector2(1 - (displayHealthTexture + 1) % 16 / 16f, (displayHealthTexture / 16) / 16f);

        selfMaterial.mainTextureOffset = uv;
    }
}
