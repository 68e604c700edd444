/*
 * Waits for preLogoDelay, shows the logo prefab at the origin for postLogoDelay, destroys it,
 * waits 0.1 s more and then loads the GamepadRecommended scene. The sequence starts from Start and
 * runs once.
 */
using System.Collections;
using UnityEngine;

public class ShowLogoController : MonoBehaviour 
{
    //Variables
    private static readonly float FinalDelay = 0.1f;

    public float preLogoDelay;
    public float postLogoDelay;
    public GameObject logoPrefab;

    //Functions
    public void Start() 
    {
        StartCoroutine(logoSequence());
    }

    private IEnumerator logoSequence()
    {
        yield return new WaitForSeconds(preLogoDelay);

        GameObject logo = Instantiate(logoPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        yield return new WaitForSeconds(postLogoDelay);

        Destroy(logo);

        yield return new WaitForSeconds(FinalDelay);

        Application.LoadLevel("GamepadRecommended");
    }
}
