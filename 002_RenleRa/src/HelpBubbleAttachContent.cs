/*
 * Passes contentPrefab to the sibling HelpBubbleController during Awake.
 */
using UnityEngine;

public class HelpBubbleAttachContent : MonoBehaviour
{
	public GameObject contentPrefab;
	
	private void Awake()
	{
		GetComponent<HelpBubbleController>().SetupContent(contentPrefab);
	}
}
