/*
 * Types mission messages out character by character. The first string fills the top text mesh
 * while a dividing line stretches open, and later strings fill a second mesh, one per line. An
 * initial cue and a loop play while typing and an end cue follows; everything clears after a short
 * pause.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class MissionTextDisplayController : SceneSingleton<MissionTextDisplayController> {

    // Constants
    private static readonly float DelayBetweenCharacters = 0.04f;
    private static readonly float DelayBeforeClearingMessage = 2.3f;

    private static readonly float DividingLineStartWidth = 1;
    private static readonly float DividingLineStretchDuration = 2;

    // TextMeshes
    public TextMesh textMeshFirstLine;
    public TextMesh textMeshAdditionalLines;

    // Devider Line
    public GameObject dividingLine;
    private float dividingLineInitialWidth;
    private Transform dividingLineTransform;

    // Sounds
    public AudioSource audioInitial;
    public AudioSource audioLoop;
    public AudioSource audioEnd;

    /// <summary>
    /// Each call starts its own coroutine; a call made while a message is still typing neither
    /// stops nor queues it.
    /// </summary>
    public void DisplayText(params string[] values) {
        StartCoroutine(displayTextCoroutine(values));
    }

    private void Awake() {
        dividingLineTransform = dividingLine.GetComponent<Transform>();
        // Remember the authored full width as the stretch target before collapsing the line to its
        // start width.
        dividingLineInitialWidth = dividingLineTransform.localScale.x;
        dividingLineTransform.localScale = new Vector3(DividingLineStartWidth, dividingLineTransform.localScale.y, dividingLineTransform.localScale.z);
    }

    private IEnumerator displayTextCoroutine(params string[] values) {
        // Reset all sounds
        if (audioInitial.isPlaying) {
            audioInitial.Stop();
        }
        if (audioLoop.isPlaying) {
            audioLoop.Stop();
        }
        if (audioEnd.isPlaying) {
            audioEnd.Stop();
        }

        // Start initial and loop sounds
        audioInitial.Play();
        audioLoop.Play();

        StringBuilder firstLineStringBuilder = new StringBuilder();
        StringBuilder additionalLinesStringBuilder = new StringBuilder();

        foreach (string value in values) {
            // Display the first line immediately and stretch the dividing line
            if (value == values.First()) {
                dividingLine.SetActive(true);

                dividingLineTransform.localScale = new Vector3(DividingLineStartWidth, dividingLineTransform.localScale.y, dividingLineTransform.localScale.z);
                // The stretch runs in its own coroutine for two seconds with a cubic ease-out,
                // from width 1 to the authored width, in parallel with the typing below.
                StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(DividingLineStretchDuration, (elapsedTime, deltaTime) => {
                    dividingLineTransform.localScale = new Vector3(MathUtilities.EaseOutCubic(elapsedTime, DividingLineStartWidth, dividingLineInitialWidth, DividingLineStretchDuration), dividingLineTransform.localScale.y, dividingLineTransform.localScale.z);
                }));

                // Delay between characters being shown
                for (int characterIndex = 0; characterIndex < value.Length; characterIndex++) {
                    // Each character waits 0.04 s before appearing, so a 25-character line takes
                    // about one second.
                    yield return new WaitForSeconds(DelayBetweenCharacters);

                    firstLineStringBuilder.Append(value.Substring(characterIndex, 1));
                    textMeshFirstLine.text = firstLineStringBuilder.ToString();
                }
            } else {
                // Delay between characters being shown
                for (int characterIndex = 0; characterIndex < value.Length; characterIndex++) {
                    yield return new WaitForSeconds(DelayBetweenCharacters);

                    // Additional strings share one builder, so earlier lines stay visible as later
                    // ones are typed below them.
                    additionalLinesStringBuilder.Append(value.Substring(characterIndex, 1));
                    textMeshAdditionalLines.text = additionalLinesStringBuilder.ToString();
                }
                // Add a new line between values
                additionalLinesStringBuilder.Append("\n");
            }
        }


        // Stop looping and start the end sound
        audioLoop.Stop();
        // The end cue and the 2.3 s hold start only after every string has been typed.
        audioEnd.Play();

        // Delay before clearing message
        yield return new WaitForSeconds(DelayBeforeClearingMessage);

        // Clearing both meshes and hiding the line readies the display; the line's scale is reset
        // when the next message starts.
        textMeshFirstLine.text = string.Empty;
        textMeshAdditionalLines.text = string.Empty;
        dividingLine.SetActive(false);
    }
}
