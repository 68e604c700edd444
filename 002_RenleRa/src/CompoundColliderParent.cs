/*
 * In Awake, points each listed collider's CompoundColliderChild at this object, so a hit on any
 * child resolves to this parent.
 */
using UnityEngine;

public class CompoundColliderParent : MonoBehaviour
{
	public Collider[] childColliders;

	private void Awake()
	{
		foreach (var childCollider in childColliders)
		{
			CompoundColliderChild childComponent = childCollider.GetComponent<CompoundColliderChild>();
			childComponent.parentObject = gameObject;
			childComponent.compoundColliderParent = this;
		}
	}
}
