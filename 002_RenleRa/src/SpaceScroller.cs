using UnityEngine;

public class SpaceScroller : MonoBehaviour {

	// Texture scrolls with the follow transform but at a slower rate
	// off-axis drifting creates a dynamic feel

	public Vector2 drift;
	public float speed = 1f;

	/// <summary>
	/// Converts world units to texture offset: at speed 1, a camera 100 units right gives an x
	/// offset of -0.9.
	/// </summary>
	private const float Multiplier = 0.009f;

	private float timeAlive;

	private Material material;

	// for optomisation reference the transform
	// accessing components like transform is actually quite slow
	// so it is better to store them in a variable for frequent access
	private Transform selfTransform;

	// the transform to follow should be the center of the map
	private Transform followTransform;

	// Use this for initialization
	void Awake () {
		// get the references
		selfTransform = GetComponent<Transform> ();
		// Shared material, so the offset written each frame changes every renderer using it.
		material = GetComponent<Renderer> ().sharedMaterial;
	}

	/// <summary>
	/// Requires an active object tagged CameraShaker that has a parent.
	/// </summary>
	void Start () {
		// find the camera shaker by its tag
		// then use its parent as the follow transform
		followTransform = GameObject.FindWithTag("CameraShaker").transform.parent;
	}
	
	// Update is called once per frame
	void Update () {

		// Drift time only advances while drift is non-zero, so zeroing drift pauses it in place.
		if (drift != Vector2.zero) {
			timeAlive += Time.deltaTime;
		}

		// move the scroller to the cameras position
		// keep it at the same distance as the self
		transform.position = new Vector3 (followTransform.position.x, followTransform.position.y, selfTransform.position.z);

		// update the texture offset to create the scroll (parallax) effect
		material.mainTextureOffset = new Vector2 (( -followTransform.position.x + ( drift.x * timeAlive ) ) * speed * Multiplier, ( followTransform.position.y + ( drift.y * timeAlive ) ) * speed * Multiplier);
	}
}
