/*
 * Each late frame, if this object is on screen and the ship is present and active, this turns
 * aimObject about z so that its up vector points at the ship. The local z angle is then clamped to
 * the allowed arc.
 */
using UnityEngine;

public class AimAtTarget : MonoBehaviour {

	public GameObject aimObject;

	public Vector3 defaultRotation;

	private GameObject target;
	private ScreenVisibility screenVisibility;
	
	void Awake() 
	{
		screenVisibility = GetComponent<ScreenVisibility>();
	}
	
	void Start () 
	{
		target = GameObject.FindWithTag("Ship");
	}
	
	void LateUpdate() 
	{
		if (screenVisibility.visible && GameObjectUtilities.NotNullAndActive(target))
		{
			Vector3 aimUp = aimObject.transform.up;
			Vector3 aimLeft = Vector3.Cross(Vector3.forward, aimUp);
			Vector3 toTarget = target.transform.position - aimObject.transform.position;
			float angle = Vector3.Angle(toTarget, aimUp);
			// Vector3.Angle is always unsigned, so the sign comes from which side of aimUp the
			// target lies on. That side is tested against the perpendicular aimLeft.
			float sign = Vector3.Dot(toTarget, aimLeft) > 0f ? 1f : -1f;
			aimObject.transform.Rotate(0f, 0f, sign * angle);

			// clamp the aim to the allowed arc
			Vector3 localAngles = aimObject.transform.localEulerAngles;
			// The allowed local z is 260..360 or 0..100. An angle just past either end snaps to
			// the nearer limit, so 200 becomes 260 and 150 becomes 100. Exactly 180 is left as it
			// is.
			if (localAngles.z < 260f && localAngles.z > 180f)
			{
				aimObject.transform.localEulerAngles = new Vector3(localAngles.x, localAngles.y, 260f);
			}
			else if (localAngles.z > 100f && localAngles.z < 180f)
			{
				aimObject.transform.localEulerAngles = new Vector3(localAngles.x, localAngles.y, 100f);
			}
		}
	}
}
