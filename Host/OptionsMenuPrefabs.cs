using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The options menu as the menus' art would hold it: the options view with the views it pushes
/// (settings, language, controls and the three binding screens), their sliders, toggles and
/// arrow buttons wired to the handlers the inspector names.
/// </summary>
public static partial class SceneTable
{
	public static GameObject OptionsMenu()
	{
		return OptionsMenuPrefabs.OptionsMenu();
	}
}

/// <summary>
/// The options menu's views, kept apart from SceneTable so their helpers' names stay their own.
/// </summary>
public static class OptionsMenuPrefabs
{
	private static readonly int PlayerBindingRows = 9;
	private static readonly int SavantBindingRows = 12;

	public static GameObject OptionsMenu()
	{
		GameObject view = Views.Make(typeof(OptionsMenuViewController), "ControlsButtonPressed", "SettingsButtonPressed", "LanguageButtonPressed", "CreditsButtonPressed");
		label(view, "GUI.Default.Back");
		OptionsMenuViewController options = view.GetComponent<OptionsMenuViewController>();
		options.settingsMenuViewControllerPrefab = settingsMenu();
		options.languageMenuViewControllerPrefab = languageMenu();
		options.controlsMenuViewControllerPrefab = controlsMenu();
		Views.Column(view);
		return view;
	}

	private static GameObject settingsMenu()
	{
		GameObject view = Views.Make(typeof(SettingsMenuViewController), "ApplyButtonPressed");
		SettingsMenuViewController settings = view.GetComponent<SettingsMenuViewController>();
		settings.applyButton = view.transform.Find("ApplyButtonPressed").GetComponent<Button>();
		settings.musicLevel = volumeSlider(view, "MusicSliderValueChange");
		settings.SFXLevel = volumeSlider(view, "SFXSliderValueChange");
		settings.fullscreenToggle = control(view, "FullscreenButtonPressed", typeof(Toggle), null).GetComponent<Toggle>();
		settings.antiAliasingToggle = control(view, "AntiAliasingTogglePressed", typeof(Toggle), null).GetComponent<Toggle>();
		settings.vibrationToggle = control(view, "VibrationButtonPressed", typeof(Toggle), null).GetComponent<Toggle>();
		settings.resolutionsButton = arrowButton(view, "ResolutionsMove").GetComponent<Button>();
		settings.vSyncButton = arrowButton(view, "VSyncMove").GetComponent<Button>();
		arrowButton(view, "TextureQualityMove");
		Views.Column(view);
		return view;
	}

	private static GameObject languageMenu()
	{
		GameObject view = Views.Make(typeof(ChangeLanguageViewController), "ApplyButtonPressed");
		ChangeLanguageViewController language = view.GetComponent<ChangeLanguageViewController>();
		language.applyButton = view.transform.Find("ApplyButtonPressed").GetComponent<Button>();
		language.languageButton = arrowButton(view, "OnDifficultyMove");
		addEntry(language.languageButton, EventTriggerType.Select, "OnSelect");
		language.languageArrowController = language.languageButton.GetComponent<NavigationArrowButtonController>();
		language.languageButtonText = language.languageButton.transform.Find("Text").GetComponent<Text>();
		label(view, "GUI.Default.Back");
		Views.Column(view);
		return view;
	}

	private static GameObject controlsMenu()
	{
		GameObject view = Views.Make(typeof(ControlsMenuViewController), "Controls1PButtonPressed", "Controls2PButtonPressed", "ControlsSavantButtonPressed");
		ControlsMenuViewController controls = view.GetComponent<ControlsMenuViewController>();
		controls.controller1PViewControllerPrefab = bindingsView(typeof(Controller1PViewController), PlayerBindingRows);
		controls.controller2PViewControllerPrefab = bindingsView(typeof(Controller2PViewController), PlayerBindingRows);
		controls.controllerSavantViewControllerPrefab = bindingsView(typeof(ControllerSavantViewController), SavantBindingRows);
		Views.Column(view);
		return view;
	}

	/// <summary>
	/// A binding screen: a reset button, then one row an action, each with the button of its
	/// second input and then, beside it, of its first, each button with a Text label.
	/// </summary>
	private static GameObject bindingsView(Type viewType, int rows)
	{
		GameObject view = Views.Make(viewType, "ResetInputsButtonPressed");
		GameObject[] rowGos = new GameObject[rows];
		for (int i = 0; i < rows; i++)
		{
			rowGos[i] = child(view, "Row" + i);
			child(child(rowGos[i], "Input2", typeof(Button)), "Text", typeof(Text));
			child(child(rowGos[i], "Input1", typeof(Button)), "Text", typeof(Text));
			rowGos[i].transform.Find("Input1").localPosition = Vector3.right * 100f;
		}
		view.GetComponent<ControllerViewController>().controllerButtonGos = rowGos;
		Views.Column(view);
		return view;
	}

	private static Slider volumeSlider(GameObject view, string valueChangedHandler)
	{
		Slider slider = control(view, valueChangedHandler, typeof(Slider), null).GetComponent<Slider>();
		slider.maxValue = 10f;
		slider.wholeNumbers = true;
		return slider;
	}

	/// <summary>
	/// A button whose left/right moves go to moveHandler, with a Text label and the two arrows.
	/// </summary>
	private static GameObject arrowButton(GameObject view, string moveHandler)
	{
		GameObject button = control(view, moveHandler, typeof(Button), moveHandler);
		child(button, "Text", typeof(Text));
		NavigationArrowButtonController arrows = button.AddComponent<NavigationArrowButtonController>();
		arrows.leftArrow = child(button, "LeftArrow");
		arrows.rightArrow = child(button, "RightArrow");
		return button;
	}

	/// <summary>
	/// A selectable child whose cancel goes to the view's OnCancel and moves to moveHandler; a
	/// Slider's or Toggle's value changes go to the view's handler of the child's name.
	/// </summary>
	private static GameObject control(GameObject view, string name, Type selectableType, string moveHandler)
	{
		GameObject control = child(view, name, selectableType, typeof(EventTrigger));
		addEntry(control, EventTriggerType.Cancel, "OnCancel");
		if (moveHandler != null)
		{
			addEntry(control, EventTriggerType.Move, moveHandler);
		}
		else
		{
			control.AddComponent<ValueChangedListener>().handler = name;
		}
		return control;
	}

	/// <summary>
	/// A Text child whose LocalizeText shows the key's string.
	/// </summary>
	private static void label(GameObject view, string key)
	{
		child(view, key, typeof(Text), typeof(LocalizeText)).GetComponent<LocalizeText>().key = key;
	}

	private static GameObject child(GameObject parent, string name, params Type[] components)
	{
		// Parented before its components are added, so they wake only in the menu's copies.
		GameObject gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent.transform, false);
		foreach (Type type in components)
		{
			gameObject.AddComponent(type);
		}
		return gameObject;
	}

	private static void addEntry(GameObject control, EventTriggerType type, string handler)
	{
		EventTrigger trigger = control.GetComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener(delegate(BaseEventData eventData)
		{
			ViewController view = eventData.selectedObject.GetComponentInParent<ViewController>();
			view.GetType().GetMethod(handler, new Type[] { typeof(BaseEventData) }).Invoke(view, new object[] { eventData });
		});
		trigger.triggers.Add(entry);
	}
}

/// <summary>
/// Stands in for the persistent listener the inspector sets on a Slider or Toggle: on waking,
/// the view's handler of that name is added to the control's onValueChanged.
/// </summary>
public class ValueChangedListener : MonoBehaviour
{
	public string handler;

	void Awake()
	{
		ViewController view = GetComponentInParent<ViewController>();
		MethodInfo method = view.GetType().GetMethod(handler);
		Slider slider = GetComponent<Slider>();
		if (slider != null)
		{
			slider.onValueChanged.AddListener(delegate(float value) { method.Invoke(view, new object[] { value }); });
		}
		Toggle toggle = GetComponent<Toggle>();
		if (toggle != null)
		{
			toggle.onValueChanged.AddListener(delegate(bool value) { method.Invoke(view, new object[] { value }); });
		}
	}
}
