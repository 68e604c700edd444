using UnityEngine;

public class FrillAdjuster : MonoBehaviour {

	// Update is called once per frame
	void LateUpdate () {
		frill.transform.localPosition = frillPosition;
		frill.transform.localScale = frillScale;
	}
	
	public GameObject frill;
	
	public Vector3 frillPosition;
	public Vector3 frillScale;
}
