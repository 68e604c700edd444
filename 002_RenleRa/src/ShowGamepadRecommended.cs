/*
 * Runs a one-shot splash screen: the canvas group starts hidden, waits 0.1 s, fades in over 0.2 s,
 * stays for 2 s, fades out over 0.2 s and then loads the InitialLoading scene. After each fade the
 * alpha is set directly, so it ends at exactly 1 or 0 whatever the last elapsed time was.
 */
using System.Collections; 
using UnityEngine;

public class ShowGamepadRecommended : MonoBehaviour 
{
    //Variables
    private static readonly float InitialDelay = 0.1f;
    private static readonly float FadeDuration = 0.2f;
    private static readonly float ShowDuration = 2.0f;

    public CanvasGroup canvasGroup;

    //Functions
    private void Start()
    {
        StartCoroutine(gamepadRecommendedSequence());
    }

    private IEnumerator gamepadRecommendedSequence()
    {
        canvasGroup.alpha = 0;

        yield return new WaitForSeconds(InitialDelay);

        // Fade In
        yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(FadeDuration, delegate(float elapsedTime, float deltaTime)
        {
            canvasGroup.alpha = Mathf.Lerp(0.0f, 1.0f, elapsedTime / FadeDuration);
        }));
        
        canvasGroup.alpha = 1;

        yield return new WaitForSeconds(ShowDuration);

        // Fade Out
        yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(FadeDuration, delegate(float elapsedTime, float deltaTime)
        {
            canvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, elapsedTime / FadeDuration);
        }));
        
        canvasGroup.alpha = 0;

        //LoadLevel
        Application.LoadLevel("InitialLoading");
    }
}
