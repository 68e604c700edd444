using UnityEngine;

public class BoulderPlaceholderController : MonoBehaviour, ICancellablePlaceholder
{
	public GameObject boulderPrefab;
	public bool useAltTerrainProperties;
	public float zOffset;

    public bool shouldSpawnProps = true;
	
	private void Awake()
	{
		if (cancelled) 
		{
			return;
		}

		Transform selfTransform = GetComponent<Transform> ();
		GameObject boulder = Instantiate (boulderPrefab, new Vector3(selfTransform.position.x, selfTransform.position.y, boulderPrefab.transform.position.z), selfTransform.rotation) as GameObject;
		Transform boulderTransform = boulder.GetComponent<Transform> ();
		boulderTransform.parent = selfTransform.parent;
		boulderTransform.localScale = selfTransform.localScale;

		BoulderController boulderController = boulder.GetComponent<BoulderController> ();

		// These values are set before the new boulder's Start, which is where BoulderController
		// reads them.
		boulderController.shouldSpawnProps = shouldSpawnProps;

		boulderController.useAltTerrainProperties = useAltTerrainProperties;

		//add the z offset if there is one
		if (zOffset != 0f && boulderController.boulderPlane != null) 
		{
			boulderController.boulderPlane.GetComponent<Transform> ().position += new Vector3 (0f, 0f, zOffset);
		}

		if (boulderController != null) 
		{
			if (boulderController.boulderType == BoulderType.BGBlobby ||
				boulderController.boulderType == BoulderType.BGCapsule ||
				boulderController.boulderType == BoulderType.BGLarge ||
				boulderController.boulderType == BoulderType.BGRound ||
				boulderController.boulderType == BoulderType.BGRectangular) 
			{
				//let's move the background boulder along the z axis to randomize the shadows.
				boulderTransform.Translate (new Vector3 (0f, 0f, Random.Range (-0.1f, 0f)));
			}
		}

		Destroy(this.gameObject);
	}

	public bool cancelled {
		get;
		set;
	}
}
