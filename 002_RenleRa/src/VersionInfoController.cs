/*
 * Keeps its Text showing the localized version string with the current version identifier filled
 * in. It renders once in Start and again on each language-change event, and listens only while
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class VersionInfoController : MonoBehaviour {

    void OnEnable() {
        EventManager.SharedInstance.AddListener<Localizer.LanguageChangedEvent>(this.languageChangedEventHandler);
    }

    void OnDisable() {
        EventManager.SharedInstance.RemoveListener<Localizer.LanguageChangedEvent>(this.languageChangedEventHandler);
    }

    void Start() {
        this.setup();
    }

    // #### PRIVATE METHODS ####

    private void setup() {
        this.GetComponent<Text>().text = string.Format(Localizer.SharedInstance.GetStringValue("GUI.Default.Version"), VersionIdentifier.currentVersion);
    }

    private void languageChangedEventHandler(Localizer.LanguageChangedEvent e) {
        this.setup();
    }

}
