/*
 * Shows a collected/required counter with a themed icon. At Start it reads the icon material, the
 * show flag and the required count from the LevelDetails-tagged object, and deactivates itself if
 * that object is absent. While enabled it listens for MacGuffinAcquiredEvent, rewrites the count
 * and restarts the bounce animation.
 */
using UnityEngine;

public class HudFriendsBarController : MonoBehaviour
{
	public GameObject friendsBarBouncer;
	public GameObject friendIconPlane;
	public TextMesh textMesh;
	
	private int requiredFriends;
	
	private void Start()
	{
		GameObject levelDetails = GameObject.FindWithTag("LevelDetails");
		if (levelDetails != null)
		{
			friendIconPlane.GetComponent<Renderer>().material = levelDetails.GetComponent<ThemeController>().friendIconMaterial;
			if (!levelDetails.GetComponent<LevelDetailsContainer>().hudProperties.showFriendsCounter)
			{
				// Deactivating runs OnDisable and removes the listener, but the lines below still
				// set the text.
				gameObject.SetActive(false);
			}
			
			requiredFriends = levelDetails.GetComponent<MacGuffinDistributions>().numberOfRequiredMacGuffins;
			// Prefixing string.Empty makes the numbers concatenate as text, for example "0/3".
			textMesh.text = string.Empty + 0 + "/" + requiredFriends;
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

    private void OnEnable()
    {
        EventManager.SharedInstance.AddListener<MacGuffinAcquiredEvent>(macGuffinAcquiredEventHandler);
    }

    private void OnDisable()
    {
        EventManager.SharedInstance.RemoveListener<MacGuffinAcquiredEvent>(macGuffinAcquiredEventHandler);
    }
    
    private void macGuffinAcquiredEventHandler(MacGuffinAcquiredEvent e)
    {
		textMesh.text = string.Empty + e.totalNumberOfMacGuffinsAcquired + "/" + requiredFriends;
        // Stop then Play restarts the bounce from its beginning, even while it is still playing.
        friendsBarBouncer.GetComponent<Animation>().Stop();
        friendsBarBouncer.GetComponent<Animation>().Play();
    }
}
