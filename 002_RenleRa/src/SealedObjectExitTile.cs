/*
 * Does what SealedExitTile does, but at exitPositionTransform: Start shows the sealed object
 * there, and CreateWarpExit destroys it and creates the warp exit in its place.
 */
using UnityEngine;

public class SealedObjectExitTile : ExitTile {

    public Transform exitPositionTransform;

	public GameObject sealedWarpExitPrefab;
    public GameObject sealedWarpExitShatterPrefab;

	public GameObject sealedWarpExit {get {return _sealedWarpExit;}}
    private GameObject _sealedWarpExit;

    private void Start() {
		_sealedWarpExit = Instantiate(sealedWarpExitPrefab, exitPositionTransform.position, Quaternion.identity) as GameObject;   
    }

    public override void CreateWarpExit() {
        Destroy(sealedWarpExit);
        CreateWarpExit(exitPositionTransform.position);
    }
}
