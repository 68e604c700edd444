/*
 * Spawns the player characters into the ship interior and keeps lookups from player number to the
 * spawned object and to its input controller. SpawnPlayers must run before any getter, because it
 * creates both dictionaries. It finds the ship and the tagged spawn points, and for each player
 * createPlayer skins the model through PlayerSkinManager, reparents it under the ship, records it
 * and destroys its spawn point. The game mode decides which spawn points are used and whether the
 * second player is CPU. The object survives scene loads, so a later SpawnPlayers replaces both
 * dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///<summary>
/// Spawns and manages gameplay player characters.
///</summary>
public class PlayerManager : Singleton<PlayerManager> {

  /*************
   * CONSTANTS *
   *************/
  public GameObject playerPrefab; // prefab for player avatars (set in inspector)

  /*************
   * VARIABLES *
   *************/
  private Dictionary<PlayerNumber, GameObject> players; // spawned Player instances
  /// <summary>
  /// Filled in step with players and keyed by the same numbers.
  /// </summary>
  private Dictionary<PlayerNumber, PlayerInputController> playerInputControllers;

  private PlayerSkinManager playerSkinManager;

  /************
   * MONOBEHAVIOUR *
   ************/
  private void Awake() {
    DontDestroyOnLoad(gameObject);
  }

  /******************
   * CORE FUNCTIONS *
   *****************/
  // spawns players
  public void SpawnPlayers() {
    // spawn in PlayerInterior parts of the ship; set variables
    players = new Dictionary<PlayerNumber, GameObject>();
    playerInputControllers = new Dictionary<PlayerNumber, PlayerInputController>(new AOTUtilities.EnumComparer<PlayerNumber>());

    // If no object carries the Ship tag, FindWithTag gives null and the GetComponent call fails.
    ShipController shipController = GameObject.FindWithTag(LevelNode.Identifier.Ship.ToString()).GetComponent<ShipController>();
    Dictionary<PlayerNumber, GameObject> spawnPoints = getSpawnPoints();

    // 1P uses only the Player1 and Player2 spawn points, and indexing throws KeyNotFoundException
    // if either is missing; any other spawn points stay in the scene.
    if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1P) {
      // spawn in #1 & #2; #1 is controlled by human, #2 is CPU
      createPlayer(spawnPoints[PlayerNumber.Player1], PlayerType.User, shipController);
      // For the CPU partner, createPlayer puts the skin material on the pet model instead of the
      // player model.
      createPlayer(spawnPoints[PlayerNumber.Player2], PlayerType.CPU, shipController);

    // spawn in both characters if the user selects multiplayer (human controlled)
    } else if (GameStateManager.SharedInstance.currentGameMode == GameMode.Mode2P ||
               GameStateManager.SharedInstance.currentGameMode == GameMode.Mode1PSavant) {
      // Every tagged spawn point gets a human player, so the number of spawn points sets the
      // player count; any other mode spawns no one.
      foreach (GameObject spawnPoint in spawnPoints.Values)
        createPlayer(spawnPoint, PlayerType.User, shipController);
    }
  }

  // create a player based on where the spawn point was
  private void createPlayer(GameObject playerSpawnPoint, PlayerType type, ShipController shipController) {
	  // Number and position are read before Destroy, which Unity defers to the end of the frame.
	  createPlayer(playerSpawnPoint.GetComponent<PlayerSpawnPointController>().Number, playerSpawnPoint.transform.position, type, shipController);
	  Destroy(playerSpawnPoint);
  }

  // create the player
  private void createPlayer(PlayerNumber playerNumber, Vector3 position, PlayerType type, ShipController shipController) {
    // get our player skins from the skin manager
    playerSkinManager = GetComponent<PlayerSkinManager>();
    // The new object starts at the spawn position and is placed there again after it is
    // reparented.
    GameObject newPlayer = Instantiate(playerPrefab, position, Quaternion.identity) as GameObject;
    // Falls back to the first configured skin when none is selected for this number.
    PlayerSkin selectedPlayerSkin = playerSkinManager.GetSelectedPlayerSkin(playerNumber);
    Material playerMaterial = selectedPlayerSkin.GetPlayerMaterial(playerNumber);

    PlayerAnimator pAnim = newPlayer.GetComponent<PlayerAnimator>();
    // Users get the material on playerModel and CPU players on petModel; the other model keeps its
    // prefab material.
    if (type == PlayerType.User) {
      pAnim.playerModel.GetComponent<Renderer>().material = playerMaterial;
    } else if (type == PlayerType.CPU) {
      pAnim.petModel.GetComponent<Renderer>().material = playerMaterial;
    }

    newPlayer.transform.parent = shipController.shipInterior.transform;
    // Moves the child named after PlayerDusts out of the player hierarchy into the ship's dusts
    // folder; if FindChild finds no such child, this line throws.
    newPlayer.transform.FindChild(LevelNode.Identifier.PlayerDusts.ToString()).parent = shipController.playerDustsFolder.transform;

    newPlayer.transform.position = position;

    // assign the numbers and type
    PlayerController playerController = newPlayer.GetComponent<PlayerController>();
    playerController.Number = playerNumber;
    playerController.Type = type;
    playerController.SkinType = selectedPlayerSkin.type;

    // track the player
    players.Add(playerNumber, newPlayer);
    playerInputControllers.Add(playerNumber, newPlayer.GetComponent<PlayerInputController>());
  }

  public GameObject GetPlayerByNumber(PlayerNumber playerNumber) {
    // Throws KeyNotFoundException for a number that was not spawned.
    return players[playerNumber];
  }

  public GameObject GetCPUPlayer() {
    // Returns the first CPU player found, or null in modes that spawn none.
    foreach (GameObject player in players.Values) {
      PlayerController playerController = player.GetComponent<PlayerController>();
      if (playerController.Type == PlayerType.CPU)
        return player;
    }
    return null;
  }

  public PlayerInputController GetPlayerInputController(PlayerNumber playerNumber) {
    return playerInputControllers[playerNumber];
  }

  // returns PlayerSpawnPoints in scene by number
  private Dictionary<PlayerNumber, GameObject> getSpawnPoints() {
    GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag(LevelNode.Identifier.PlayerSpawnPoint.ToString());
    Dictionary<PlayerNumber, GameObject> dict = new Dictionary<PlayerNumber, GameObject>(new AOTUtilities.EnumComparer<PlayerNumber>());
    // Dictionary.Add throws ArgumentException if two spawn points share a Number.
    for (int i = 0; i < spawnPoints.Length; i++)
      dict.Add(spawnPoints[i].GetComponent<PlayerSpawnPointController>().Number, spawnPoints[i]);
    return dict;
  }

  /*******
   * STATIC FUNCTIONS *
   *******/

  public static string ControlString(PlayerNumber playerNumber, string controlBase, bool savantMode = false) {
    // Gives the one-based player number, then the base, then the savant suffix on request: a
    // player number whose int value is 0 with base "Fire" gives "1Fire". The leading empty string
    // makes the whole + chain a string concatenation.
    return string.Empty + ((int)playerNumber+1) + controlBase + (savantMode ? Controls.ControlSavantModeSuffix : string.Empty);
  }

  /*****************
   * GETTERS/SETTERS *
   *****************/

  public IList<GameObject> AllPlayers {
    // Returns a new list on each call, so changes to it do not touch the dictionary.
    get { return players.Values.ToList(); }
  }
}
