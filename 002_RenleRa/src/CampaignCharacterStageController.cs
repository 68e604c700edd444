/*
 * Sets up the campaign character stage when it starts. In two-player mode both player objects run
 * in and both CPU objects are hidden. Otherwise player 1 runs in alongside the CPU2 object, and
 * CPU1 and player 2 are hidden. The two visible characters then get the materials of the skins
 * selected for Player1 and Player2.
 */
using UnityEngine;

public class CampaignCharacterStageController : MonoBehaviour {
	public GameObject player1GameObject;
	public GameObject player2GameObject;
	public GameObject CPU1GameObject;
	public GameObject CPU2GameObject;
	private PlayerSkinManager playerSkinManager;

	void Start () {
		playerSkinManager = PlayerManager.SharedInstance.GetComponent<PlayerSkinManager>();
		SkinnedMeshRenderer player1Renderer;
		SkinnedMeshRenderer player2Renderer;

		if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode2P) {
			CPU1GameObject.SetActive(false);
			CPU2GameObject.SetActive(false);

			player1Renderer = player1GameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			player2Renderer = player2GameObject.GetComponentInChildren<SkinnedMeshRenderer>();

			player1GameObject.GetComponent<Animator>().SetBool("P1RunInFromLeft", true);
			player2GameObject.GetComponent<Animator>().SetBool("P2RunInFromLeft", true);
		} else {
			player1Renderer = player1GameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			// Outside two-player mode, CPU2 fills the second slot, so it is the one that gets
			// Player2's selected skin and the P2 run-in flag.
			player2Renderer = CPU2GameObject.GetComponentInChildren<SkinnedMeshRenderer>();

			player1GameObject.GetComponent<Animator>().SetBool("P1RunInFromLeft", true);
			CPU2GameObject.GetComponent<Animator>().SetBool("P2RunInFromLeft", true);

			CPU1GameObject.SetActive(false);
			player2GameObject.SetActive(false);
		}

		player1Renderer.material = playerSkinManager.GetSelectedPlayerSkin(PlayerNumber.Player1).GetPlayerMaterial(PlayerNumber.Player1);
		player2Renderer.material = playerSkinManager.GetSelectedPlayerSkin(PlayerNumber.Player2).GetPlayerMaterial(PlayerNumber.Player2);
	}


}
