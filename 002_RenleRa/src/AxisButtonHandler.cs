/*
 * Turns analog axes into virtual buttons that report press and release edges. RegisterAxis stores
 * one container per axis name, with a positive-direction and a negative-direction button. Each
 * Update reads the axis and its perpendicular axis through Controls.GetAxis and advances both
 * buttons' state machines. Queries look up the container by axis name, then the button by name. A
 * Down or Up state lasts exactly one Update before moving on to Active or Inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AxisButtonHandler : Singleton<AxisButtonHandler>
{
	/// <summary>
	/// Holds the two virtual buttons of one axis and the state of each.
	/// </summary>
	private class AxisContainer
	{
		public string axisName;
		public string perpendicularAxisName;
		
		public string positiveButtonName;
		public string negativeButtonName;

		/// <summary>
		/// A press runs Inactive, Down, Active, Up, Inactive. For example, holding right for three
		/// frames and then letting go gives Down, Active, Active, Up, Inactive.
		/// </summary>
		public enum State { Inactive, Down, Active, Up }
		public State positiveState;
		public State negativeState;
		
		public AxisContainer(string axisName, string perpendicularAxisName, string positiveButtonName, string negativeButtonName)
		{
			this.axisName = axisName;
			this.perpendicularAxisName = perpendicularAxisName;
			
			this.positiveButtonName = positiveButtonName;
			this.negativeButtonName = negativeButtonName;
		}
		
		public bool GetButtonDown(string buttonName)
		{
			return getStateForButtonName(buttonName) == State.Down;
		}
		
		public bool GetButton(string buttonName)
		{
			State state = getStateForButtonName(buttonName);
			// Held means both the first frame (Down) and later frames (Active).
			return state == State.Down || state == State.Active;
		}
		
		public bool GetButtonUp(string buttonName)
		{
			return getStateForButtonName(buttonName) == State.Up;
		}
		
		private State getStateForButtonName(string buttonName)
		{
			if (positiveButtonName == buttonName)
			{
				return positiveState;
			}
			if (negativeButtonName == buttonName)
			{
				return negativeState;
			}

			// An unknown button name throws instead of returning false.
			throw new Exception("Axis " + axisName + " does not know about button " + buttonName);
		}
	}
	
	private Dictionary<string, AxisContainer> containers = new Dictionary<string, AxisContainer>();
	
	void Update()
	{
		foreach (AxisContainer container in containers.Values)
		{
			float axis = Controls.GetAxis(container.axisName, container.perpendicularAxisName);
			// The same call with its arguments swapped gives the perpendicular reading.
			float perpendicularAxis = Controls.GetAxis(container.perpendicularAxisName, container.axisName);
			
			container.positiveState = getAxisState(container.positiveState, axis, perpendicularAxis, true);
			container.negativeState = getAxisState(container.negativeState, axis, perpendicularAxis, false);
		}
	}
	
	public void RegisterAxis(string axisName, string perpendicularAxisName, string negativeButtonName, string positiveButtonName)
	{
		// The arguments arrive as negative then positive and are reordered into the constructor's
		// positive-then-negative order. A second registration with the same axis name makes
		// Dictionary.Add throw.
		AxisContainer container = new AxisContainer(axisName, perpendicularAxisName, positiveButtonName, negativeButtonName);
		containers.Add(container.axisName, container);
	}

	public bool GetButtonDown(string axisName, string buttonName)
	{
		// An axis that was never registered throws KeyNotFoundException here.
		AxisContainer container = containers[axisName];
		return container.GetButtonDown(buttonName);
	}
	
	public bool GetButton(string axisName, string buttonName)
	{
		AxisContainer container = containers[axisName];
		return container.GetButton(buttonName);
	}

	public bool GetButtonUp(string axisName, string buttonName)
	{
		AxisContainer container = containers[axisName];
		return container.GetButtonUp(buttonName);
	}
	
	private AxisContainer.State getAxisState(AxisContainer.State currentState, float currentAxisValue, float currentPerpendicularAxisValue, bool positive)
	{
		AxisContainer.State state = currentState;
		// When the perpendicular axis is stronger, the stick counts as released in both
		// directions. For example, axis 0.4 with perpendicular 0.6 releases. Equal magnitudes fall
		// through to the direction test.
		if (Mathf.Abs(currentPerpendicularAxisValue) > Mathf.Abs(currentAxisValue))
		{
			if (currentState == AxisContainer.State.Inactive)
			{
			}
			else if (currentState == AxisContainer.State.Down)
			{
				state = AxisContainer.State.Up;
			}
			else if (currentState == AxisContainer.State.Active)
			{
				state = AxisContainer.State.Up;
			}
			else if (currentState == AxisContainer.State.Up)
			{
				state = AxisContainer.State.Inactive;
			}
		}
		else if ((positive && currentAxisValue > 0) || (!positive && currentAxisValue < 0))
		{
			if (currentState == AxisContainer.State.Inactive)
			{
				state = AxisContainer.State.Down;
			}
			else if (currentState == AxisContainer.State.Down)
			{
				state = AxisContainer.State.Active;
			}
			else if (currentState == AxisContainer.State.Active)
			{
			}
			else if (currentState == AxisContainer.State.Up)
			{
				state = AxisContainer.State.Down;
			}
		}
		else
		{
			if (currentState == AxisContainer.State.Inactive)
			{
			}
			else if (currentState == AxisContainer.State.Down)
			{
				state = AxisContainer.State.Up;
			}
			else if (currentState == AxisContainer.State.Active)
			{
				state = AxisContainer.State.Up;
			}
			else if (currentState == AxisContainer.State.Up)
			{
				state = AxisContainer.State.Inactive;
			}
		}
		
		return state;
	}
}
