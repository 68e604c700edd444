using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// View-controller prefabs as the menus' art would hold them: a RectTransform, an Animator, the
/// view controller, and one Button a handler whose EventTrigger sends submit to the handler and
/// cancel to the view's OnCancel. Listeners find the view from the event, so copies work.
/// </summary>
public static class Views
{
	public static GameObject Make(Type viewType, params string[] submitHandlers)
	{
		GameObject view = Prefabs.Make(viewType.Name, typeof(RectTransform), typeof(Animator), typeof(TransitionAnimationEvents), viewType);
		if (submitHandlers.Length == 0)
		{
			submitHandlers = new string[] { "OnSubmit" };
		}
		foreach (string handler in submitHandlers)
		{
			GameObject button = new GameObject(handler, typeof(RectTransform), typeof(Button), typeof(EventTrigger));
			button.transform.SetParent(view.transform, false);
			EventTrigger trigger = button.GetComponent<EventTrigger>();
			addEntry(trigger, EventTriggerType.Submit, viewType, handler);
			addEntry(trigger, EventTriggerType.Cancel, viewType, "OnCancel");
		}
		return view;
	}

	/// <summary>
	/// Lays the view's selectables (and rows holding them) out top to bottom in their order, so up
	/// and down move between them.
	/// </summary>
	public static void Column(GameObject view)
	{
		int row = 0;
		foreach (Transform child in view.transform)
		{
			if (child.GetComponentInChildren<Selectable>(true) != null)
			{
				child.localPosition = new Vector3(0f, -100f * row++, 0f);
			}
		}
	}

	private static void addEntry(EventTrigger trigger, EventTriggerType type, Type viewType, string handler)
	{
		MethodInfo method = viewType.GetMethod(handler, new Type[] { typeof(BaseEventData) });
		if (method == null)
		{
			return;
		}
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener(delegate(BaseEventData eventData)
		{
			Component view = eventData.selectedObject.GetComponentInParent(viewType);
			method.Invoke(view, new object[] { eventData });
		});
		trigger.triggers.Add(entry);
	}
}

/// <summary>
/// Stands in for the transition clips' animation event: in the frame after the Animator plays a
/// state, the clip runs to its end (normalized time 1) and sends
/// MecanimEvent_OnTransitionAnimationFinished, as the clip's last frame would.
/// </summary>
public class TransitionAnimationEvents : MonoBehaviour
{
	private Animator animator;

	void Awake()
	{
		animator = GetComponent<Animator>();
	}

	void LateUpdate()
	{
		AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
		if (state.fullPathHash != 0 && state.normalizedTime < 1f)
		{
			animator.Play(state.fullPathHash, 0, 1f);
			SendMessage("MecanimEvent_OnTransitionAnimationFinished", SendMessageOptions.DontRequireReceiver);
		}
	}
}
