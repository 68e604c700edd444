using UnityEngine;

/// <summary>
/// Initializes a <see cref="StaticBomb"/> so that it doesn't impact the player's score.
/// </summary>
public class StaticBombInitializer : MonoBehaviour
{
    #region Unity Event Functions

    private void Start()
    {
        // Start runs after instantiation, so this marks the bomb as an enemy bullet after any
        // spawner set its origin.
        GetComponent<BulletController>().origin = BulletController.BulletOrigin.Enemy;
    }

    #endregion

}
