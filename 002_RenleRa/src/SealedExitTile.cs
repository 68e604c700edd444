/*
 * Shows a sealed exit at a tile-relative position from Start; CreateWarpExit destroys it and
 * places the real warp exit there.
 */
using UnityEngine;

public class SealedExitTile : ExitTile {

	public GameObject sealedWarpExitPrefab;
    public GameObject sealedWarpExitShatterPrefab;

    public Vector2 relativeExitPosition;

	public GameObject sealedWarpExit {get {return _sealedWarpExit;}}
    private GameObject _sealedWarpExit;

    private void Start() {
		_sealedWarpExit = Instantiate(sealedWarpExitPrefab, GetComponent<LevelTileProperties>().RelativePositionToWorldSpace(relativeExitPosition), Quaternion.identity) as GameObject;   
    }

    public override void CreateWarpExit() {
        Destroy(sealedWarpExit);
        // This is the same offset conversion Start used, so the warp exit takes the sealed exit's
        // place.
        Vector3 exitPosition = (Vector3)GetComponent<LevelTileProperties>().RelativePositionToWorldSpace(relativeExitPosition); 
        CreateWarpExit(exitPosition);
    }
}
