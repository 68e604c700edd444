/*
 * Clones the assigned skin asset per instance and destroys the clone together with the component.
 */
using UnityEngine;

public class GUISkinContainer : MonoBehaviour
{
	public GUISkin skinPrefab;

	public GUISkin skin { get; private set; }

	// MARK: - Lifecycle

	protected virtual void Awake() {
		skin = GameObject.Instantiate(skinPrefab) as GUISkin;
	}

	void OnDestroy() {
		Destroy(skin);
		skin = null;
	}	
}
