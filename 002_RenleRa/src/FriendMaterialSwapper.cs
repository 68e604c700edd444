/*
 * Gives this renderer the friendMaterial of the ThemeController on the object tagged LevelDetails.
 */
using UnityEngine;

public class FriendMaterialSwapper : MonoBehaviour
{
    void Start()
    {
        this.GetComponent<Renderer>().material = GameObject.FindWithTag("LevelDetails").GetComponent<ThemeController>().friendMaterial;
    }
}
