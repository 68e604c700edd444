/*
 * Fades a plane to black after the scene starts: a coroutine keeps the plane hidden for 1.5
 * seconds, then shows it and lerps its material from clear to black over 0.4 seconds.
 */
using UnityEngine;
using System.Collections;

public class CaldaLixLogoController : MonoBehaviour
{
    public GameObject                   blackFaderPlane;

    private static readonly float       FadeToBlackDelay        = 1.5f;
    private static readonly float       FadeDuration            = 0.4f;

	void Start()
	{
        StartCoroutine(fadeToBlack());
	}

    private IEnumerator fadeToBlack()
    {
        blackFaderPlane.SetActive(false);
        yield return new WaitForSeconds(FadeToBlackDelay);

        blackFaderPlane.SetActive(true);

        Color startColor = Color.clear;
        Color endColor = Color.black;

        Renderer renderer = blackFaderPlane.GetComponent<Renderer>();
        renderer.material.color = startColor;

        float elapsedTime = 0f;
        // The lerps clamp their factor, so the last step lands on full black; at 0.2 seconds alpha
        // is 0.5.
        while (elapsedTime < FadeDuration)
        {
            yield return null;
            elapsedTime += Time.deltaTime;
            renderer.material.color = Color.Lerp(startColor, endColor, Mathf.Lerp(0f, 1f, elapsedTime / (FadeDuration)));
        }
    }
}
