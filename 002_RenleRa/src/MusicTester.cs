/*
 * Pressing M toggles the target track between 0 and 1. Each frame, crossfade moves toward the
 * target at crossfadeSpeed per second, is clamped to 0–1, and splits the volume between the two
 * sources. At 0.5, a full switch takes two seconds.
 */
using UnityEngine;

public class MusicTester : MonoBehaviour {
	
	public GameObject track0;
	public GameObject track1;
	public float crossfade;
	public int track;
	public float crossfadeSpeed = 0.5f;
	
	void Start()
	{
	}
	
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.M))
		{
			if(track == 0)
			{
				Debugger.Log("Switching to track 1");
				track = 1;
			} else if(track == 1)
			{
				Debugger.Log("Switching to track 0");
				track = 0;
			}
		}
		
		if(crossfade > track)
		{
			crossfade -= Time.deltaTime * crossfadeSpeed;
		} else if(crossfade < track)
		{
			crossfade += Time.deltaTime * crossfadeSpeed;
		}
		
		crossfade = Mathf.Clamp(crossfade, 0.0f, 1.0f);
		
		track0.GetComponent<AudioSource>().volume = (1.0f - crossfade);
		track1.GetComponent<AudioSource>().volume = crossfade;
	}
}
