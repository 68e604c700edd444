/*
 * Base for station modules: holds rotation limits and the fire, fire-down and move-direction input
 * that other code writes and subclasses read.
 */
using UnityEngine;

[System.Serializable]
public class ModuleRotationProperties {
	public float extraAngle;
	/// <summary>
	/// Both limits default to positive infinity when not set in the inspector.
	/// </summary>
	public float minRotationAngle = float.PositiveInfinity;
	public float maxRotationAngle = float.PositiveInfinity;
	public GameObject rotationObject;
}

public class ModuleController : MonoBehaviour {	
	public ModuleRotationProperties rotationProperties;
	
	// Base variables for aiming and moving.
	public bool inputFire {
		get { return _inputFire; }
		set { _inputFire = value; }
	}
	private bool _inputFire;
	
	public bool inputFireDown {
		get { return _inputFireDown; }
		set { _inputFireDown = value; }
	}
	private bool _inputFireDown;
	
	public Vector3 inputMoveDirection {
		get { return _inputMoveDirection; }
		set { _inputMoveDirection = value; }
	}
	private Vector3 _inputMoveDirection;
}
