/*
 * Base screen component that polls two players' controls each frame and forwards the first press
 * to overridable handlers. In each GUI event it restyles its skin and then calls
 * OnViewControllerGUI. Input is read only while the view is visible, did not just appear and has
 * input enabled. Controls are looked up by names prefixed with the player number, such as "1P
 * Vertical", and NavigationController drives visible and the lifecycle callbacks.
 */
using UnityEngine;

namespace OldGui {
    public class ViewController : MonoBehaviour
    {
        GUISkin _skin;

        /// <summary>
        /// These base values are in unscaled pixels; OnGUI multiplies them by
        /// GUIUtilities.screenScale.
        /// </summary>
        private static readonly int fontSize = 32;
        private static readonly Vector4 margin = new Vector4(12, 12, 12, 12);
        private static readonly Vector4 padding = new Vector4(9, 9, 9, 9);

        bool _visible;
        bool viewJustAppeared = false;
        bool _userInputEnabled = true;

        public NavigationController navigationController { get; set; }

        public bool visible {
            get {
                return _visible;
            }
            set {
                // Only a change from hidden to visible starts the one-frame input block; setting
                // true again while already visible does not extend it.
                if(!_visible && value) {
                    viewJustAppeared = true;

                    StartCoroutine(CoroutineUtilities.WaitForNextFrame(() => {
                        viewJustAppeared = false;
                    }));
                }

                _visible = value;
            }
        }

        public bool userInputEnabled {
            get {
                return _userInputEnabled;
            }
            set {
                _userInputEnabled = value;
            }
        }

        public GUISkin skin {
            get {
                if(_skin != null) {
                    return _skin;
                } else {
                    // Falls back to the navigation controller's shared skin, which is null until
                    // SetupGUISkin has run there.
                    return navigationController.skin;
                }
            }
            set {
                _skin = value;
            }
        }

        bool canCheckForInput {
            get {
                return visible && ! viewJustAppeared && userInputEnabled;
            }
        }

        public void Update() {
            // Only update if this screen is visible, did not just appear and accepts input
            if(canCheckForInput) {
                bool inputDetected = false;

                // Checks players 0 and 1, cast to PlayerNumber. At most one handler runs per
                // frame, checked in the order Up, Down, Left, Right, Back, Jump, with the first
                // player before the second.
                for(int p = 0; p < 2; p++) {
                    if(inputDetected) {
                        break;
                    }

                    PlayerNumber player = (PlayerNumber)p;

                    if(checkAxisButtonsDown("Vertical", "Up", player)) {
                        UpButtonPressed(player);
                        inputDetected = true;
                    } else if(checkAxisButtonsDown("Vertical", "Down", player)) {
                        DownButtonPressed(player);
                        inputDetected = true;
                    } else if(checkAxisButtonsDown("Horizontal", "Left", player)) {
                        LeftButtonPressed(player);
                        inputDetected = true;
                    } else if(checkAxisButtonsDown("Horizontal", "Right", player)) {
                        RightButtonPressed(player);
                        inputDetected = true;
                    } else if(checkButtonsDown("Back", player) || Input.GetKeyDown(KeyCode.Escape)) {
                        CancelButtonPressed(player);
                        inputDetected = true;
                    } else if(checkButtonsDown("Jump", player) || Input.GetKeyDown(KeyCode.Return)) {
                        ConfirmButtonPressed(player);
                        inputDetected = true;
                    }
                }
            }
        }

        // MARK: - GUI

        public void OnGUI() {
            if(visible) {
                // The locals hold the scaled values, while ViewController.padding and
                // ViewController.margin name the static fields. Example: with screenScale 1.5 the
                // font becomes floor(32 × 1.5) = 48 and each padding side floor(9 × 1.5) = 13.
                Vector4 padding = ViewController.padding * GUIUtilities.screenScale;
                Vector4 margin = ViewController.margin * GUIUtilities.screenScale;

                // These writes change the skin object itself, so every controller that shares this
                // skin sees the new sizes.
                skin.button.fontSize = Mathf.FloorToInt(fontSize * GUIUtilities.screenScale);
                // The x, y, z and w components map to RectOffset's left, right, top and bottom in
                // that order.
                skin.button.padding = new RectOffset(Mathf.FloorToInt(padding.x), Mathf.FloorToInt(padding.y), Mathf.FloorToInt(padding.z), Mathf.FloorToInt(padding.w));
                skin.button.margin = new RectOffset(Mathf.FloorToInt(margin.x), Mathf.FloorToInt(margin.y), Mathf.FloorToInt(margin.z), Mathf.FloorToInt(margin.w));

                skin.box.fontSize = Mathf.FloorToInt(fontSize * GUIUtilities.screenScale);
                skin.box.padding = new RectOffset(Mathf.FloorToInt(padding.x), Mathf.FloorToInt(padding.y), Mathf.FloorToInt(padding.z), Mathf.FloorToInt(padding.w));
                skin.box.margin = new RectOffset(Mathf.FloorToInt(margin.x), Mathf.FloorToInt(margin.y), Mathf.FloorToInt(margin.z), Mathf.FloorToInt(margin.w));

                // Set before the hook, so the subclass's GUI calls draw with this skin.
                GUI.skin = skin;
                OnViewControllerGUI();
            }
        }

        // MARK: - Input

        protected virtual void UpButtonPressed(PlayerNumber playerNumber) { }
        protected virtual void DownButtonPressed(PlayerNumber playerNumber) { }
        protected virtual void LeftButtonPressed(PlayerNumber playerNumber) { }
        protected virtual void RightButtonPressed(PlayerNumber playerNumber) { }
        protected virtual void ConfirmButtonPressed(PlayerNumber playerNumber) { }
        protected virtual void CancelButtonPressed(PlayerNumber playerNumber) { }

        bool checkAxisButtonsDown(string axisName, string buttonName, params PlayerNumber[] players) {
            foreach(PlayerNumber player in players) {
                // Builds "1P " or "2P " from the zero-based player index.
                string preplayer = string.Empty + ((int)player + 1) + "P ";

                if(Controls.GetAxisButtonDown(preplayer + axisName, preplayer + buttonName)) {
                    return true;
                }
            }

            return false;
        }

        bool checkButtonsDown(string buttonName, params PlayerNumber[] players) {
            foreach(PlayerNumber player in players) {
                string preplayer = string.Empty + ((int)player + 1) + "P ";

                if(Controls.GetButtonDown(preplayer + buttonName)) {
                    return true;
                }
            }

            return false;
        }

        // MARK: - Lifecycle

        public virtual void ViewWillAppear() { }
        public virtual void ViewDidAppear() { }
        public virtual void ViewWillDisappear() { }
        public virtual void ViewDidDisappear() { }
        protected virtual void OnViewControllerGUI() { }
    }
}
