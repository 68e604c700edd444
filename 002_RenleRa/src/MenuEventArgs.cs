/*
 * Carries a menu event's kind and an animator trigger name. The trigger is empty unless the
 * two-argument constructor supplies one.
 */
using System;
using UnityEngine;

public class MenuEventArgs : EventArgs {
	public enum EventType {CloseMenuEvent, AnimationMenuEvent};

	public EventType menuEvent;
	public string animationTrigger;

	public MenuEventArgs(EventType menuEvent) {
		this.menuEvent = menuEvent;
		this.animationTrigger = string.Empty;
	}

	public MenuEventArgs(EventType menuEvent, string animationTrigger) {
		this.menuEvent = menuEvent;
		this.animationTrigger = animationTrigger;
	}
}
