using UnityEngine;

public class SelfDestruct : MonoBehaviour {
    /// <summary>
    /// Seconds of scaled time; the object is destroyed on the first frame its age exceeds this.
    /// </summary>
    public float lifespan = 1.0f;
    public bool dontPutInFolder = false;

    private float age;

	// Use this for initialization
	void Start () {
	    if (!dontPutInFolder)
		    FolderManager.SharedInstance.PutInFolder(gameObject, Folder.Misc);
		age = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Uses scaled time, so the countdown halts while the time scale is 0.
		age += Time.deltaTime;
		if(age > lifespan)
			Destroy(gameObject);
	}
}
