/*
 * Points eyes toward the ship and makes the Animator blink at random intervals. Each frame, while
 * the ship is active and the object is visible or has no ScreenVisibility, every eye's local y and
 * z follow the ship's direction in this object's space, scaled by socket size, and the horizontal
 * part can drive an animator float. A blink sets a bool that Update clears next frame and
 * schedules the following blink.
 */
using UnityEngine;
using System.Collections;

public class EyesController : MonoBehaviour {
	public GameObject[] eyes;
	public bool moveEyes = true;
	public Vector2 eyeSocketSize = new Vector2(0.24f, 0.24f);
	public bool sendEyeDirectionToAnimator;
	public bool blinks;
	public float blinkDelay = 5.0f;

	private bool hasScreenVisibility;
	private Animator animator;
	private ScreenVisibility screenVisibility;
	private GameObject ship;

	void Awake() {
		animator = GetComponent<Animator>();
		screenVisibility = GetComponent<ScreenVisibility>();
		hasScreenVisibility = screenVisibility != null;
	}
	
	void Start () {
		ship = GameObject.FindGameObjectWithTag("Ship");

		if(blinks) {
			StartCoroutine(blinkTimer(blinkDelay * UnityEngine.Random.Range(0.5f, 1.5f)));
		}
	}
	
	void Update () {
		if(ship.activeSelf) {
			if((hasScreenVisibility && screenVisibility.visible) ||
			    !hasScreenVisibility) {

	            for (int i = 0; i < eyes.Length; i++) {
					Vector3 distance = transform.InverseTransformDirection((ship.transform.position - eyes[i].transform.position).normalized);
					Vector3 newEyePos = Vector3.zero;
					// Local x is kept; direction y drives eye y and direction x drives eye z.
					// Example: ship straight to the local right gives z 0.24.
					newEyePos = new Vector3(eyes[i].transform.localPosition.x, (distance.y) * eyeSocketSize.x, (distance.x) * eyeSocketSize.y);
					if (moveEyes) {
						eyes[i].transform.localPosition = newEyePos;
					}
	                if (sendEyeDirectionToAnimator) {
	                    animator.SetFloat(AnimationProperties.EyeDirection, distance.x);
	                }
				}
			}
		}

		if(blinks) {
			// Cleared every frame, so a blink flag stays set for at most one frame.
			animator.SetBool(AnimationProperties.Blinking, false);
		}
	}

	IEnumerator blinkTimer(float delay) {
		yield return new WaitForSeconds(delay);

		blink();
	}

	void blink() {
		animator.SetBool(AnimationProperties.Blinking, true);
		// Next blink comes after 0.5 to 1.5 times blinkDelay.
		StartCoroutine(blinkTimer(blinkDelay * UnityEngine.Random.Range(0.5f, 1.5f)));
	}
}
