using UnityEngine;

/// <summary>
/// Apply this to any object with an AIIgnore component the SecurityGunController to still pick it up.
/// </summary>
public class SecurityGunOverrideAIIgnore : MonoBehaviour
{ }
