/*
 * In Awake, files the object's transform under the chosen folder through the shared FolderManager.
 * None leaves it where it is, and Custom needs a non-empty customFolderName or throws
 * InvalidOperationException naming the object.
 */
using UnityEngine;

public class PutInFolder : MonoBehaviour {
    public Folder folder = Folder.None;
    public string customFolderName;
	// Use this for initialization
	void Awake () {
	    if (folder != Folder.None) {
            if (folder == Folder.Custom) {
                if (customFolderName == null || customFolderName.Length == 0)
                    throw new System.InvalidOperationException("Must specify folder name for gameObject: " + name);
                FolderManager.SharedInstance.PutInCustomFolder(transform, customFolderName);
            } else {
                FolderManager.SharedInstance.PutInFolder(transform, folder);
            }
        }

	}
}
