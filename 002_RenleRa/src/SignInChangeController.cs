/*
 * UI controller exposing a confirm button for scene wiring.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignInChangeController : UIController {
	public Button confirmButton;
}
