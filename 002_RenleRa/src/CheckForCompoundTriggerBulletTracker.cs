using UnityEngine;

/// <summary>
/// This serves solely as a way for BulletController to check for compoundTriggerBulletTracker. Minor optimization
/// </summary>
public class CheckForCompoundTriggerBulletTracker : MonoBehaviour
{
}
