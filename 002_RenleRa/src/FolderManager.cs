using UnityEngine;

/// <summary>
/// Keeps spawned objects under named folder objects, made on first use beneath this one. The
/// folders and their contents go with the scene.
/// </summary>
public class FolderManager : Singleton<FolderManager>
{
	public Transform GetFolderTransform(Folder folder)
	{
		return getFolderTransform(folder.ToString());
	}

	public void PutInFolder(GameObject gameObject, Folder folder)
	{
		PutInFolder(gameObject.transform, folder);
	}

	public void PutInFolder(Transform objectTransform, Folder folder)
	{
		objectTransform.parent = GetFolderTransform(folder);
	}

	public void PutInCustomFolder(Transform objectTransform, string folderName)
	{
		objectTransform.parent = getFolderTransform(folderName);
	}

	private Transform getFolderTransform(string folderName)
	{
		Transform folderTransform = transform.Find(folderName);
		if (folderTransform == null)
		{
			folderTransform = new GameObject(folderName).transform;
			folderTransform.parent = transform;
		}
		return folderTransform;
	}
}
