using UnityEngine;
using System.Collections;

public class InitialLoading : MonoBehaviour {
	
	void Start()
	{
		// Wait for fmod to finish initializing before loading the next scene
		StartCoroutine(load());
	}

	private IEnumerator load()
	{
		// Short delay so the audio system finishes initializing before the title scene loads.
		yield return new WaitForSeconds(0.1f);
		
		Application.LoadLevelAsync("TitleScreen");
	}
}
