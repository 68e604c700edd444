/*
 * Public flags that mark this object for the AI targeting code to ignore.
 */
using UnityEngine;

// AIIgnore Base
public class AIIgnore : MonoBehaviour
{
    public bool turretShouldIgnore;
    public bool blockTurretRaycast;
    public bool shieldShouldIgnore;
    public bool yamatoShouldIgnore;
}
