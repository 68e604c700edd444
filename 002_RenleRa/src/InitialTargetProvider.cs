/*
 * In Awake, gives the assigned bullet its homing target, so the target is set before any Start
 * runs.
 */
using UnityEngine;

public class InitialTargetProvider : MonoBehaviour
{
    public GameObject initialTarget;
    public BulletController bulletController;
    
    private void Awake()
    {
        bulletController.homingTarget = initialTarget;
    }
}
