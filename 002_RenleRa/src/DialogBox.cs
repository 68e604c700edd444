/*
 * Shows a sequence of text items in a pop-up box. Each item is word-wrapped to a maximum width and
 * the background is resized to the wrapped height. The box then scales open, DelayedTextDisplay
 * reveals the text, and the box shrinks before the next item. StartTextSequence cancels any
 * running sequence and its audio before starting a new coroutine. It keeps that handle and the
 * current sub-step handle so a later call can stop both. Visibility is the combined active state
 * of the background, portrait and text objects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DialogBox : SceneSingleton<DialogBox>
{
    public float maximumTextWidth;
    public float minimumBackgroundHeight;
    public float bottomBackgroundPadding;

    public Transform backgroundAnchorTransform;
    public Transform backgroundTransform;
    public GameObject backgroundObject;
    public GameObject portraitObject;
    public GameObject textMeshObject;

    public TextMesh textMesh;
    public Renderer textMeshRenderer;

    public AudioSource audioInitial;
    public AudioSource audioLoop;
    public AudioSource audioEnd;
    
    public Material renderTextureBackgroundMaterial;

    /// <summary>
    /// Used both as the ease length and as the wait after starting an ease, so the next step begins
    /// once the scale has finished.
    /// </summary>
    private static readonly float ScaleDuration = 0.25f;
    private static readonly Vector3 ShrunkScale = Vector3.one * 0.001f;
    private static readonly Vector3 FullScale = Vector3.one;
    
    /// <summary>
    /// Seconds a fully shown item stays on screen before it is shrunk automatically.
    /// </summary>
    private static readonly float DelayBeforeDismissing = 5f;

    private Transform selfTransform;
    private DelayedTextDisplay delayedTextDisplay;

    /// <summary>
    /// Both handles are kept so cancel can stop the whole sequence and whichever ease or text
    /// reveal is running.
    /// </summary>
    private CoroutineWrapper currentTextCoroutine;
    private CoroutineWrapper currentSubCoroutine;
    
    private void Awake()
    {
        selfTransform = GetComponent<Transform>();
        delayedTextDisplay = GetComponent<DelayedTextDisplay>();
        
        // The box starts hidden until a sequence begins.
        visible = false;
    }

    public void StartTextSequence(string textItem, bool automaticallyDismissOnCompletion = true, System.Action completionHandler = null)
    {
        StartTextSequence(new string[] { textItem }, automaticallyDismissOnCompletion, completionHandler);
    }

    public void StartTextSequence(IList<string> textItems, bool automaticallyDismissOnCompletion, System.Action completionHandler)
    {
        // Stops audio and both tracked coroutines from any earlier sequence, so two sequences
        // never drive the box at once.
        cancel();
        
        currentTextCoroutine = this.StartCoroutineWrapper(startTextSequence(textItems, automaticallyDismissOnCompletion, completionHandler));
    }

    private IEnumerator startTextSequence(IList<string> textItems, bool automaticallyDismissOnCompletion, System.Action completionHandler)
    {
        visible = true;
        // The box starts shrunk, so the first ease grows it from near zero.
        selfTransform.localScale = ShrunkScale;
        
        for (int i = 0; i < textItems.Count; i++)
        {
            string text = textItems[i];
            
            // Formats before the open ease. format briefly resets the scale to one to measure,
            // then restores the shrunk scale.
            string formattedText = format(text);
            
            audioInitial.Play();
            audioLoop.Play();

            currentSubCoroutine = this.StartCoroutineWrapper(CoroutineUtilities.EaseVectorCoroutine(ScaleDuration, ShrunkScale, FullScale, MathUtilities.EaseOutCubic, v => selfTransform.localScale = v));
            // The ease runs as a tracked sub-coroutine, and this fixed wait matches its length, so
            // cancel can stop the ease through currentSubCoroutine.
            yield return new WaitForSeconds(ScaleDuration);

            currentSubCoroutine = this.StartCoroutineWrapper(delayedTextDisplay.DisplayTextCoroutine(formattedText));
            // Polls once per frame until the text reveal sets complete.
            while (!delayedTextDisplay.complete)
            {
                yield return null;
            }

            if (i < textItems.Count - 1)
            {
                // Only automatically dismiss if there are additional items in the sequence.
                yield return new WaitForSeconds(DelayBeforeDismissing);
                audioLoop.Stop();
                audioEnd.Play();
                // Passes false, so the box shrinks and its text clears but its objects stay
                // active, ready to scale open for the next item.
                yield return StartCoroutine(endCoroutine(false));
            }
            else if (i == textItems.Count - 1)
            {
                if (automaticallyDismissOnCompletion)
                {
                    yield return new WaitForSeconds(DelayBeforeDismissing);
                    // Passes true, so the box shrinks and is then hidden.
                    yield return StartCoroutine(endCoroutine(true));
                }

                // Runs after the last item whether or not it was dismissed. Without auto-dismiss
                // the box stays open until End is called. A cancelled sequence never reaches this.
                if (completionHandler != null)
                {
                    completionHandler();
                }
            }
        }
    }
    
    public void End()
    {
        if (!visible)
        {
            // The DialogBox is already hidden, so just bail.
            return;
        }
        
        // This shrink is not stored in the tracked handles, so a new StartTextSequence does not
        // stop it.
        StartCoroutine(endCoroutine(true));
    }

    private IEnumerator endCoroutine(bool makeInvisible)
    {
        audioLoop.Stop();
        audioEnd.Play();
        yield return StartCoroutine(CoroutineUtilities.EaseVectorCoroutine(ScaleDuration, FullScale, ShrunkScale, MathUtilities.EaseInCubic, v => selfTransform.localScale = v));
        // The text is cleared only after the shrink, so it stays readable while the box closes.
        textMesh.text = string.Empty;
        // makeInvisible true hides all three objects; false leaves them active.
        visible = !makeInvisible;
    }

    private void OnDrawGizmosSelected()
    {
        // The first box outlines the rendered text bounds, using the gizmo color current at this
        // point.
        Gizmos.DrawWireCube(textMeshRenderer.bounds.center, textMeshRenderer.bounds.extents * 2);

        Gizmos.color = Color.red;
        // Spans from 2 × maximumTextWidth left of the text's position up to that position. This
        // matches the wrap rule, which compares half-width to maximumTextWidth.
        Gizmos.DrawWireCube(textMesh.transform.position - Vector3.right * maximumTextWidth, new Vector3(maximumTextWidth * 2, 1, 1));
    }

    public void SetupForRenderTexture()
    {
        // Swaps the background's material for the one meant for render-texture display.
        backgroundObject.GetComponent<Renderer>().material = renderTextureBackgroundMaterial;
    }

    private void cancel()
    {
        if (audioInitial.isPlaying)
        {
            audioInitial.Stop();
        }
        if (audioLoop.isPlaying)
        {
            audioLoop.Stop();
        }
        if (audioEnd.isPlaying)
        {
            audioEnd.Stop();
        }

        if (currentTextCoroutine != null) currentTextCoroutine.Cancel();
        if (currentSubCoroutine != null) currentSubCoroutine.Cancel();

        currentTextCoroutine = null;
        currentSubCoroutine = null;
    }

    private string format(string text)
    {
        string formattedString;
        float height;

        // Wrapping measures world-space renderer bounds, so the box is measured at scale one.
        // Otherwise a shrunk or mid-ease scale would make every line look narrow.
        var temporaryScale = selfTransform.localScale;
        selfTransform.localScale = Vector3.one;
        FormatTextToWidth(text, maximumTextWidth, textMesh, textMeshRenderer, out formattedString, out height);
        selfTransform.localScale = temporaryScale;

        // Example: measured height 0.6, minimum 1, padding 0.2 give a background y scale of 1.2,
        // and the anchor moves to y -0.6.
        height = Mathf.Max(height, minimumBackgroundHeight);
        var scale = backgroundTransform.localScale;
        scale.y = height + bottomBackgroundPadding;
        backgroundTransform.localScale = scale;
        backgroundAnchorTransform.localPosition = new Vector3(0, -backgroundTransform.localScale.y / 2, 0);
        
        return formattedString;
    }

    /// <summary>
    /// Measures by writing trial text into textMesh and reading the renderer bounds, then restores
    /// the original text. The caller's mesh shows its old content afterwards. height is the full
    /// rendered height of the wrapped result.
    /// </summary>
    public static void FormatTextToWidth(string text, float maxWidth, TextMesh textMesh, Renderer textMeshRenderer, out string formattedString, out float height)
    {
        var originalText = textMesh.text;

        // Protect against languages that don't have word boundaries (such as Japanese or Chinese) or languages with weird spacing (Thai).
        if (Localizer.SharedInstance.CurrentLanguageHasNonStandardSpacing())
        {
            StringBuilder retval = new StringBuilder();
            int carriageReturnIndex = 0;
            // Appends one character at a time and measures only the current line, from
            // carriageReturnIndex. When its half-width passes maxWidth, a newline goes before the
            // last character, which then starts the next line.
            for (int i = 0; i < text.Length; i++)
            {
                retval.Append(text[i]);
                textMesh.text = retval.ToString().Substring(carriageReturnIndex);

                if (textMeshRenderer.bounds.extents.x > maxWidth)
                {
                    retval.Insert(retval.Length - 1, System.Environment.NewLine);
                    // After the insert, Length - 1 is the index of the moved character, whatever
                    // the length of Environment.NewLine.
                    carriageReturnIndex = (retval.Length - 1);
                }
            }
            formattedString = retval.ToString();
            textMesh.text = formattedString;
            height = textMeshRenderer.bounds.extents.y * 2;
            textMesh.text = originalText;
        }
        else
        {
            StringBuilder retval = new StringBuilder();
            // Splits on single spaces only, so consecutive spaces give empty words. Each word is
            // followed by a space, leaving a trailing space in the result.
            string[] words = text.Split(new char[] {' '});

            int carriageReturnIndex = 0;
            for (int i = 0; i < words.Length; i++)
            {
                retval.Append(words[i]);
                retval.Append(" ");
                textMesh.text = retval.ToString().Substring(carriageReturnIndex);

                if (textMeshRenderer.bounds.extents.x > maxWidth)
                {
                    // Places the newline before the word that overflowed. Example: "aa bb " is too
                    // wide at "bb", so the newline goes at index 3 and the next line starts at "bb
                    // ". A first word that is too wide on its own gets a newline before it.
                    retval.Insert(retval.Length - words[i].Length - 1, System.Environment.NewLine);
                    carriageReturnIndex = (retval.Length - words[i].Length - 1);
                }
            }
            formattedString = retval.ToString();
            textMesh.text = formattedString;
            height = textMeshRenderer.bounds.extents.y * 2;
            textMesh.text = originalText;
        }
    }
    
    public bool visible
    {
        get
        {
            // True only when all three objects are active; the setter toggles them together.
            return backgroundObject.activeSelf && portraitObject.activeSelf && textMeshObject.activeSelf;
        }
        set
        {
            backgroundObject.SetActive(value);
            portraitObject.SetActive(value);
            textMeshObject.SetActive(value);
        }
    }
}
