/*
 * At Start, copies the ThemeController's friend icon material from the LevelDetails-tagged object.
 */
using UnityEngine;

public class AssignFriendIconFromThemeController : MonoBehaviour {

    public Renderer friendIconRenderer;
    
    void Start() {
        friendIconRenderer.sharedMaterial = GameObject.FindWithTag( "LevelDetails" ).GetComponent<ThemeController>().friendIconMaterial;
    }
}
