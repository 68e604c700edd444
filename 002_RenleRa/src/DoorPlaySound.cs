/*
 * Plays the AudioSource on the assigned open or close sound object. Each method does nothing if
 * its object is unassigned.
 */
using UnityEngine;

public class DoorPlaySound : MonoBehaviour
{
	public GameObject openSound;
	public GameObject closeSound;
	
	private void anim_PlayOpenSound()
	{
		if(openSound)
		{
			openSound.GetComponent<AudioSource>().Play();
		}
	}
	
	private void anim_PlayCloseSound()
	{
		if(closeSound)
		{
			closeSound.GetComponent<AudioSource>().Play();
		}
	}
}
