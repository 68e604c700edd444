/*
 * Destroys its object once more than lifespan seconds of pausable unscaled time have passed.
 * Unless dontPutInFolder is set, it first files the object under the Misc folder.
 */
using UnityEngine;

public class TimeScaleIndependentSelfDestruct : TimeScaleIndependentUpdate {
    public float lifespan = 1.0f;
    public bool dontPutInFolder = false;

    private float elapsedTime;

    void Start() {
        if (!dontPutInFolder)
            FolderManager.SharedInstance.PutInFolder(gameObject, Folder.Misc);
    }

    protected override void Update() {
        base.Update();

        elapsedTime += this.deltaTime;
        if(elapsedTime > lifespan)
            Destroy(gameObject);
    }

}
