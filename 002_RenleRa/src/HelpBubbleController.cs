/*
 * Keeps a help bubble on the ScreenBox layer between a target and the ship, turns it toward the
 * ship and shows the ship's distance divided by ten. While the ship is active, each frame Update
 * turns the bubble and casts a ray from the target toward the ship. It moves the bubble to the hit
 * point and updates the distance text. target must be set before then, since Update reads
 * targetTransform. Appear and Disappear play animations.
 */
using UnityEngine;


using SDeg = System.Single;
using VEC3 = UnityEngine.Vector3;
using VEC2 = UnityEngine.Vector2;
using INT = System.Int32;
using BOOL = System.Boolean;

public class HelpBubbleController : MonoBehaviour
{

	public GameObject plane;
	public GameObject contentHolder;
	public TextMesh distanceTextMesh;
	public GameObject appearDisappear;
	public GameObject scaleByDistance;
	public BOOL playRadarParticlesOnAppear;
	public GameObject radarParticles;


	float _displayDistance;
	GameObject ship;
	Transform shipTransform;
	GameObject _target;
	public Transform targetTransform { get; private set; }
	BOOL isVisible = true;

	void Start()
	{
		plane.SetActive(false);

		ship = GameObject.FindWithTag("Ship");
		shipTransform = ship.transform;

		FolderManager.SharedInstance.PutInFolder(gameObject, Folder.Misc);
	}
	void Update()
	{
		if (ship.activeSelf)
		{
			pointTo(shipTransform.position);


			// Only colliders on the ScreenBox layer are tested; if nothing is hit, the bubble
			// keeps its last position.
			INT layerMask = 1 << LayerMask.NameToLayer("ScreenBox");

			RaycastHit hit;

			VEC3 rayStart = targetTransform.position;
			VEC3 rayDirection = shipTransform.position - targetTransform.position;

			if (Physics.Raycast(rayStart, rayDirection, out hit, Mathf.Infinity, layerMask))
				transform.position = hit.point;

			SDeg shipDistance = Vector3.Distance(shipTransform.position, targetTransform.position);
			// For example, a ship 250 units away shows "25.0".
			displayDistance = shipDistance * 0.1f;
		}

		if (GameStateManager.SharedInstance.currentState == GameState.GameOver && plane.activeSelf)
		{
			plane.SetActive(false);
		}

	}

	public void SetupContent(GameObject contentPrefab)
	{
		GameObject contentInstance = Instantiate(contentPrefab, contentHolder.transform.position, Quaternion.identity) as GameObject;
		contentInstance.transform.parent = contentHolder.transform;
	}

	void pointTo(VEC3 position)
	{
		VEC3 platformDirection = transform.up;
		VEC3 left = VEC3.Cross(VEC3.forward, platformDirection);

		VEC3 pd = position - transform.position;

		SDeg angle = VEC3.Angle(pd, platformDirection);
		// The sign tells which side of the bubble's up axis the point lies on, turning Angle's
		// unsigned 0 to 180 result into a signed one.
		SDeg cosAngle = (VEC3.Dot(pd, left) > 0) ? 1 : -1;
		SDeg newAngle = cosAngle * angle;

		transform.Rotate(0, 0, newAngle - 180);

		// Resets the content to world-zero rotation so it stays upright however the bubble turns.
		contentHolder.transform.eulerAngles = VEC3.zero;
	}



	public GameObject target
	{
		get
		{
			return _target;
		}

		set
		{
			_target = value;
			// A null target also clears the cached transform.
			targetTransform = (_target != null) ? _target.transform : null;
		}
	}

	public float displayDistance
	{
		get
		{
			return _displayDistance;
		}
		set
		{
			// The text is rebuilt only when the value changes.
			if (_displayDistance != value)
			{
				_displayDistance = value;
				distanceTextMesh.text = _displayDistance.ToString("0.0");
			}
		}
	}

	public void Disappear()
	{
		// A call made while any clip is playing is dropped, not queued.
		if (isVisible && !appearDisappear.GetComponent<Animation>().isPlaying)
		{
			isVisible = false;
			appearDisappear.GetComponent<Animation>().Play("HelpBubbleDisappear");
		}
	}

	public void Appear()
	{
		plane.SetActive(true);

		if (!isVisible && !appearDisappear.GetComponent<Animation>().isPlaying)
		{
			isVisible = true;
			appearDisappear.GetComponent<Animation>().Play("HelpBubbleAppear");

			if(playRadarParticlesOnAppear) {radarParticles.GetComponent<ParticleSystem>().Play();}

		}
	}
}
