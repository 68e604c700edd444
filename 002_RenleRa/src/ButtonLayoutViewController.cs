/*
 * Base for menu screens that draw a ButtonLayout and move a cursor over it through the inherited
 * input callbacks. Subclasses must override GenerateButtonLayout and ViewSize, which otherwise
 * throw. The cursor lives in this controller's two index fields, not in the layout, so it survives
 * the layout being rebuilt on every GUI pass.
 */
using UnityEngine;

public class ButtonLayoutViewController : OldGui.ViewController
{
	int _currentRowIndex;
	int _currentColumnIndex;

	public ButtonLayout buttonLayout { get; private set; }
	public int currentRowIndex { get { return _currentRowIndex; } }
	public int currentColumnIndex { get { return _currentColumnIndex; } }

	protected virtual void Start() {
		// Builds the layout before the first Update, so input handlers find buttonLayout set.
		ResetButtonLayout();
	}

	protected override void OnViewControllerGUI() {
		base.OnViewControllerGUI();

		// Rebuilt on every OnGUI pass, so GenerateButtonLayout runs once per GUI event.
		ResetButtonLayout();

		// draw group within bounds
		GUI.BeginGroup(GUIUtilities.CenteredRect(ViewCenterPoint(), ViewSize()));
			// Inside the group, coordinates start at the group's top-left corner, which is the
			// origin that Render lays items out from.
			buttonLayout.Render();
			buttonLayout.HighlightIndex(currentRowIndex, currentColumnIndex);
		GUI.EndGroup();
	}

	protected virtual ButtonLayout GenerateButtonLayout() {
		throw new System.Exception("GenerateButtonLayout must be overridden in subclass");
	}

	protected virtual void ResetButtonLayout() {
		buttonLayout = GenerateButtonLayout();
	}

	protected virtual Vector2 ViewCenterPoint() {
		return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
	}
	
	protected virtual Vector2 ViewSize() {
		throw new System.Exception("ViewSize must be overridden in subclass");
    }

	// MARK: - Controls handling

	protected override void UpButtonPressed(PlayerNumber player) {
		// The out arguments write straight into the backing fields, so the cursor moves with no
		// further step.
		buttonLayout.IndexAfterNavigation(ButtonLayout.Navigation.Up, currentRowIndex, currentColumnIndex, out _currentRowIndex, out _currentColumnIndex);
	}

	protected override void DownButtonPressed(PlayerNumber player) {
		buttonLayout.IndexAfterNavigation(ButtonLayout.Navigation.Down, currentRowIndex, currentColumnIndex, out _currentRowIndex, out _currentColumnIndex);
	}

	protected override void LeftButtonPressed(PlayerNumber player) {
		buttonLayout.IndexAfterNavigation(ButtonLayout.Navigation.Left, currentRowIndex, currentColumnIndex, out _currentRowIndex, out _currentColumnIndex);
	}

	protected override void RightButtonPressed(PlayerNumber player) {
		buttonLayout.IndexAfterNavigation(ButtonLayout.Navigation.Right, currentRowIndex, currentColumnIndex, out _currentRowIndex, out _currentColumnIndex);
	}

	protected override void ConfirmButtonPressed(PlayerNumber player) {
		// Boxes are never returned here, because only buttons are navigable.
		ButtonLayout.GUIItem item = buttonLayout.GetGUIItem(currentRowIndex, currentColumnIndex);

		if(item != null && item.action != null) {
			item.action();
		}
	}

	protected override void CancelButtonPressed(PlayerNumber player) {
		navigationController.Pop();
	}
}
