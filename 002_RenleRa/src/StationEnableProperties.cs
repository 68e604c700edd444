/*
 * Stores one ControlID, enableControlID, for other components to read; it has no behavior.
 */
using UnityEngine;

public class StationEnableProperties : MonoBehaviour
{
	public ControlID enableControlID;
}
