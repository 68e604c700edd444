/*
 * Fades out a gear pod. FadeOut stops its particle systems and starts a coroutine that shifts each
 * renderer from white to transparent black over fadeOutDuration, waits five seconds, then destroys
 * the object.
 */
using System.Collections;
using UnityEngine;

public class ConstellationGearPodController : MonoBehaviour
{
    public float fadeOutDuration;

    public Renderer[] gearPodRenderers;
    public ParticleSystem[] particleSystems;
    private static readonly float DelayBeforeDestroying = 5;

    public void FadeOut()
    {
        foreach(ParticleSystem particle in particleSystems)
        {
            particle.Stop();
        }

        StartCoroutine(fadeOutCoroutine());
    }

    private IEnumerator fadeOutCoroutine()
    {
        float elapsedTime = 0f;
        while (elapsedTime < fadeOutDuration)
        {
            yield return null;
            elapsedTime += Time.deltaTime;

            foreach (Renderer renderer in gearPodRenderers)
            {
                // Mathf.Lerp clamps the ratio, so a last frame that overshoots fadeOutDuration
                // still lands exactly on transparent black.
                renderer.material.color = Color.Lerp(Color.white, new Color(0f, 0f, 0f, 0f), Mathf.Lerp(0f, 1f, elapsedTime / fadeOutDuration));
            }
        }

        yield return new WaitForSeconds(DelayBeforeDestroying);

        Destroy(gameObject);
    }
}
