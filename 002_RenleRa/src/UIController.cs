using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Base for uGUI screens: shown or hidden through visible, notified as it appears and disappears,
/// and able to find and select its enabled selectables.
/// </summary>
public class UIController : MonoBehaviour
{
	protected Animator animator;

	/// <summary>
	/// Animator state played on the next appear or disappear.
	/// </summary>
	public string viewControllerAnimationState { get; set; }

	/// <summary>
	/// Activates or deactivates this screen's object.
	/// </summary>
	public bool visible
	{
		get
		{
			return gameObject.activeSelf;
		}
		set
		{
			gameObject.SetActive(value);
		}
	}

	protected virtual void Awake()
	{
		// Stays null if this object has no Animator.
		animator = GetComponent<Animator>();
	}

	public virtual void ViewWillAppear()
	{
	}

	public virtual void ViewDidAppear()
	{
	}

	public virtual void ViewWillDisappear()
	{
	}

	public virtual void ViewDidDisappear()
	{
	}

	protected void setSelected(GameObject selectedObject)
	{
		EventSystem.current.SetSelectedGameObject(selectedObject);
	}

	/// <summary>
	/// The first enabled, interactable selectable among the active objects under root (root
	/// included), in hierarchy order; null if there is none.
	/// </summary>
	public static GameObject FindFirstEnabledSelectable(GameObject root)
	{
		foreach (Selectable selectable in root.GetComponentsInChildren<Selectable>())
		{
			if (selectable.enabled && selectable.interactable)
			{
				return selectable.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Like FindFirstEnabledSelectable, searching from the end of the hierarchy.
	/// </summary>
	public static GameObject FindLastEnabledSelectable(GameObject root)
	{
		Selectable[] selectables = root.GetComponentsInChildren<Selectable>();
		for (int i = selectables.Length - 1; i >= 0; i--)
		{
			if (selectables[i].enabled && selectables[i].interactable)
			{
				return selectables[i].gameObject;
			}
		}
		return null;
	}
}
