/*
 * Each frame while the game state is Playing, writes acquired over required counts. These come
 * from the CampaignLevel and LevelDetails tagged objects, which are looked up once in Start.
 */
using UnityEngine;

public class HudPlanetCounterController : MonoBehaviour
{
	public TextMesh textMesh;
	
	private CampaignLevelController campaignLevelController;
	private MacGuffinDistributions macGuffinDistributions;
	
	private void Start()
	{
		campaignLevelController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
		macGuffinDistributions = GameObject.FindWithTag("LevelDetails").GetComponent<MacGuffinDistributions>();
		// Replaces any inspector-assigned textMesh with this object's own TextMesh. Both tagged
		// objects must exist when Start runs.
		textMesh = GetComponent<TextMesh>();
	}
	
	private void Update()
	{
		if (GameStateManager.SharedInstance.currentState == GameState.Playing)
		{
			textMesh.text = string.Empty + campaignLevelController.numberOfMacGuffinsAcquired + "/" + macGuffinDistributions.numberOfRequiredMacGuffins;
		}
	}
}
