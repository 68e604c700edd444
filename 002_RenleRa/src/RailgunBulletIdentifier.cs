using UnityEngine;

/// <summary>
/// Marks railgun bullets so other components can identify them.
/// </summary>
public class RailgunBulletIdentifier : MonoBehaviour
{
    // Just a marker class.
}
