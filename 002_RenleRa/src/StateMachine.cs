/*
 * A finite state machine keyed by enum values, with optional enter and exit actions per state.
 * States are registered with AddState. Setting currentState runs the old state's exit action and
 * then the new state's enter action, in that order and on the same call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using AOTUtilities;

public class StateMachine<TEnum> where TEnum: struct, IConvertible {
    
    private Dictionary<TEnum, StateContainer> stateContainers;
    
    private TEnum _currentState;
    
    public StateMachine() {
      // C# generic constraints here cannot require an enum, so the check happens at construction
      // time.
      if( !typeof( TEnum ).IsEnum ) {
        throw new ArgumentException("Supplied type "+ typeof(TEnum).Name + " is not an enum");
      }

      stateContainers = new Dictionary<TEnum, StateContainer>( new EnumComparer<TEnum>() );
    }
    
    public void AddState( TEnum state, Action enterStateHandler, Action exitStateHandler ) {
        // Dictionary.Add throws if the same state is registered twice.
        stateContainers.Add( state, new StateContainer( enterStateHandler, exitStateHandler ) );
    }

    public TEnum currentState {
        get { return _currentState; }
        // The current and the new value must both be registered, or the dictionary lookup throws.
        // That includes the default enum value on the first assignment. Assigning the state that
        // is already current still runs its exit and enter actions.
        set {
            {
                // Exit the old state
                StateContainer container = stateContainers[ _currentState ];
                if (container.exitStateHandler != null) {
                    container.exitStateHandler();
                }
            }
            
            _currentState = value;
            {
                // Enter the new state
                StateContainer container = stateContainers[ _currentState ];
                if (container.enterStateHandler != null) {
                    container.enterStateHandler();
                }
            }
        }
    }
    
    private class StateContainer {
        public StateContainer( Action enterStateHandler, Action exitStateHandler) {
            this.enterStateHandler = enterStateHandler;
            this.exitStateHandler = exitStateHandler;
        }

        public Action enterStateHandler;
        public Action exitStateHandler;
    }
}
