/*
 * Manages a stack of view controllers added as components to this GameObject. It runs their appear
 * and disappear callbacks and toggles visible, so only the top controller draws and reads input.
 * It also owns an optional skin object that controllers fall back to for their skin. Push hides
 * the current top controller, adds the new one and shows it; Pop reverses this and destroys the
 * removed controller.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OldGui {
    public class NavigationController : MonoBehaviour
    {
        GameObject guiSkinObject;
        GUISkinContainer guiSkinContainer;

        Stack<ViewController> viewControllerStack = new Stack<ViewController>();

        // MARK: - Lifecycle

        void OnDestroy() {
            if(guiSkinObject != null) {
                Destroy(guiSkinObject);
                guiSkinContainer = null;
            }

            foreach(ViewController viewController in viewControllerStack) {
                Destroy(viewController);
            }
        }

        // MARK: - Configuration

        public void SetupGUISkin(GameObject guiSkinObjectPrefab) {
            guiSkinObject = GameObject.Instantiate(guiSkinObjectPrefab) as GameObject;
            guiSkinObject.transform.parent = transform;

            guiSkinContainer = guiSkinObject.GetComponent<GUISkinContainer>();
        }

        // MARK: - Navigation

        public GUISkin skin {
            // Null until SetupGUISkin has run.
            get {
                if(guiSkinContainer != null) {
                    return guiSkinContainer.skin;
                } else {
                    return null;
                }
            }
        }

        public ViewController Peek() {
            return viewControllerStack.Peek();
        }

        /// <summary>
        /// The new controller's ViewWillAppear runs before it is pushed, so Peek inside that
        /// callback still returns the previous controller. Setting visible true also blocks the new
        /// controller's input for one frame.
        /// </summary>
        public T Push<T>() where T : ViewController {
            if(viewControllerStack.Count > 0) {
                ViewController previousViewControllerOnStack = viewControllerStack.Peek();

                previousViewControllerOnStack.ViewWillDisappear();
                previousViewControllerOnStack.visible = false;
                previousViewControllerOnStack.ViewDidDisappear();
            }

            T newViewController = gameObject.AddComponent(typeof(T)) as T;
            newViewController.navigationController = this;

            newViewController.ViewWillAppear();
            viewControllerStack.Push(newViewController);
            newViewController.visible = true;
            newViewController.ViewDidAppear();

            return newViewController;
        }

        public void Pop() {
            // The bottom controller is never popped, so Pop cannot empty the stack.
            if(viewControllerStack.Count > 1) {
                ViewController currentViewController = viewControllerStack.Peek();

                currentViewController.ViewWillDisappear();
                currentViewController.visible = false;
                currentViewController.ViewDidDisappear();

                viewControllerStack.Pop();
                Destroy(currentViewController);

                ViewController nextViewController = viewControllerStack.Peek();
                nextViewController.ViewWillAppear();
                nextViewController.visible = true;
                nextViewController.ViewDidAppear();
            }
        }
    }
}
