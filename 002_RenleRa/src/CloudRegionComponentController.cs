/*
 * Gives one cloud piece a random depth offset and a randomly signed, stretched scale on Awake,
 * then fades and destroys it when an object tagged ShipHitSphere enters its trigger. FadeOut can
 * also be called directly. The fading flag turns repeat calls into no-ops, and CloudWillFadeEvent
 * is raised once before the alpha ramp starts.
 */
using UnityEngine;

public class CloudRegionComponentController : MonoBehaviour {
    public Renderer cloudRenderer;

    private static readonly Rangef ZOffsetRange = new Rangef(0, 1);
    private static readonly Rangef XScaleRange = new Rangef(.9f, 1.3f);

    private static readonly float FadeOutDuration = 1;

    private bool fading = false;

    public event CloudWillFadeEventHandler CloudWillFadeEvent;

    #region Unity Callbacks

    void Awake() {
        Transform cloudTransform = cloudRenderer.GetComponent<Transform>();
        cloudTransform.Translate(0f, 0f, ZOffsetRange.RandomValue());
        // Both x and y scale are multiplied by RandomPositiveNegative(), and x is also multiplied
        // by a factor from XScaleRange (0.9 to 1.3). The z scale is kept.
        cloudTransform.localScale = new Vector3(cloudTransform.localScale.x * MathUtilities.RandomPositiveNegative() * XScaleRange.RandomValue(), cloudTransform.localScale.y * MathUtilities.RandomPositiveNegative(), cloudTransform.localScale.z);
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("ShipHitSphere")) {
            FadeOut();
        }
    }

    #endregion

    public void FadeOut() {
        if (fading) {
            return;
        }
        StartCoroutine(fadeOut());
    }

    private System.Collections.IEnumerator fadeOut() {
        // This is set before the first yield, so the flag is already true when StartCoroutine
        // returns and a second FadeOut in the same frame is ignored.
        fading = true;
        if (CloudWillFadeEvent != null) {
            CloudWillFadeEvent(this.gameObject);
        }

        TimeScaleIndependentUpdate independentUpdate = this.gameObject.AddComponent<TimeScaleIndependentUpdate>();
        // Reading Renderer.material gives this renderer its own material copy, which is why it is
        // destroyed along with the object once the fade ends.
        Material material = cloudRenderer.material;

        float elapsedTime = 0;
        while (elapsedTime < FadeOutDuration) {
            yield return null;
            elapsedTime += independentUpdate.deltaTime;
            Color color = material.GetColor("_Color");
            // Alpha falls linearly over FadeOutDuration seconds, e.g. 0.25 s elapsed gives alpha
            // 0.75. Lerp clamps, so overshooting the duration still ends at 0. Elapsed time comes
            // from the added TimeScaleIndependentUpdate's deltaTime rather than Time.deltaTime.
            color.a = Mathf.Lerp(1, 0, elapsedTime / FadeOutDuration);
            material.SetColor("_Color", color);
        }

        Destroy(material);
        Destroy(this.gameObject);
    }

    public delegate void CloudWillFadeEventHandler(GameObject cloudRegionComponent);
}
