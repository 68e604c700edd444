/*
 * Links a child collider back to the object and CompoundColliderParent that own it.
 */
using UnityEngine;

public class CompoundColliderChild : MonoBehaviour
{
	[System.NonSerialized]
	public GameObject parentObject;
	
	[System.NonSerialized]
	public CompoundColliderParent compoundColliderParent;
}
