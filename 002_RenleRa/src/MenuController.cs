/*
 * Menu root that, on Start, gets the NavigationController from a configured object, subscribes its
 * overridable handler to that controller's MenuEvent, and pushes the first view prefab if one is
 * assigned.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
	public GameObject navigationControllerGo;
	public GameObject firstViewControllerPrefab;

	protected NavigationController navigationController;
	protected Animator animator;

	void Awake()
	{
		// The Animator is cached in Awake, which Unity runs before Start, so it is set before any
		// push.
		animator = GetComponent<Animator>();
	}

	void Start()
	{
		if (firstViewControllerPrefab != null)
			pushFirstViewController();
	}

	/// <summary>
	/// Does nothing by default, so subclasses override it to react to menu events.
	/// </summary>
	protected virtual void menuEventHandler(GameObject sender, MenuEventArgs eventArgs)
	{
	}

	protected virtual GameObject pushFirstViewController(string willDisappearTransition, string willAppearTransition)
	{
		navigationController = navigationControllerGo.GetComponent<NavigationController>();
		// Each call adds one more subscription, so pushing twice makes the handler run twice per
		// event.
		navigationController.MenuEvent += new NavigationController.MenuEventHandler(menuEventHandler);
		return navigationController.Push(firstViewControllerPrefab, (Action<GameObject>)null, willDisappearTransition, willAppearTransition);
	}

	protected virtual GameObject pushFirstViewController()
	{
		navigationController = navigationControllerGo.GetComponent<NavigationController>();
		navigationController.MenuEvent += new NavigationController.MenuEventHandler(menuEventHandler);
		return navigationController.Push(firstViewControllerPrefab);
	}

}
