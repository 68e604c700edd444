/*
 * Keeps the Animator's Underwater flag in step with the surroundings: Start sets it for
 * underwater-themed levels, and water-tagged triggers switch it on entry and off on exit, using
 * the Animator cached in Awake.
 */
using UnityEngine;

public class SwimFlyAnimation : MonoBehaviour
{
    public const string UnderwaterParameter = "Underwater";

    private Animator animator;
    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        // Needs an object tagged LevelDetails that carries a ThemeController when Start runs.
        if (GameObject.FindWithTag("LevelDetails").GetComponent<ThemeController>().themeType == ThemeType.Underwater)
        {
            animator.SetBool(UnderwaterParameter, true);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("WaterTerrain"))
		animator.SetBool(UnderwaterParameter, true);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("WaterTerrain"))
        animator.SetBool(UnderwaterParameter, false);
    }
   
}
