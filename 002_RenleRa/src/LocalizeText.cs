using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class to localize a Text component object.
///
/// Automatically sets the text of the Text component if key is set 
/// </summary>
public class LocalizeText : MonoBehaviour
{
	public string key;
	public string[] textVariables;

	private Text textObject;

	private void OnEnable()
	{
		EventManager.SharedInstance.AddListener<Localizer.LanguageChangedEvent>(languageChangedEventHandler);
	}

	private void OnDisable()
	{
		EventManager.SharedInstance.RemoveListener<Localizer.LanguageChangedEvent>(languageChangedEventHandler);
	}

	private void Awake()
	{
		textObject = GetComponent<Text>();

		// A null key throws here, so the key must be at least an empty string. An empty key skips
		// localization.
		if(textObject != null && key.Length > 0)
		{
			Localize();
		}
	}

	public void Localize()
	{
		if(textVariables != null && textVariables.Length > 0)
		{
			// The variables fill {0}, {1} and so on in the localized string. A placeholder beyond
			// their count makes string.Format throw.
			textObject.text = string.Format(Localizer.SharedInstance.GetStringValue(key), (object[]) textVariables);
		}
		else
		{
			textObject.text = Localizer.SharedInstance.GetStringValue(key);
		}
	}

	private void languageChangedEventHandler(Localizer.LanguageChangedEvent e)
	{
		if(textObject != null && key.Length > 0)
		{
			Localize();
		}
	}
}
