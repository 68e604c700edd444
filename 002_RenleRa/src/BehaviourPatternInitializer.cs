using UnityEngine;

/// <summary>
/// Initializes the behaviour pattern for an object.
/// </summary>
public class BehaviourPatternInitializer : MonoBehaviour
{
	#region Editor

	public BehaviourPattern behaviourPattern;

	#endregion
	#region Unity Methods

	private void Start ()
	{
		// The target may be null if no ship exists when this runs.
		behaviourPattern.target = GameObject.FindWithTag( "Ship" );

		// Destroy this component so that we don't do this again.
		Destroy( this );
	}

	#endregion
}
