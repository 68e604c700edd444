using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Types a text into its TextMesh one character at a time; complete turns true once the whole
/// text shows.
/// </summary>
public class DelayedTextDisplay : MonoBehaviour
{
	public TextMesh textMesh;
	public float delayBetweenCharacters = 0.04f;

	public bool complete { get; private set; }

	public IEnumerator DisplayTextCoroutine(string text)
	{
		complete = false;
		StringBuilder displayedText = new StringBuilder();
		textMesh.text = string.Empty;

		for (int i = 0; i < text.Length; i++)
		{
			yield return new WaitForSeconds(delayBetweenCharacters);

			displayedText.Append(text[i]);
			textMesh.text = displayedText.ToString();
		}

		complete = true;
	}
}
