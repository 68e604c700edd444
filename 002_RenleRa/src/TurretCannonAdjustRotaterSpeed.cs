/*
 * Every frame, sets the Rotater on the parent object to the firing or non-firing speed and
 * acceleration, depending on CanFire.
 */
using UnityEngine;

public class TurretCannonAdjustRotaterSpeed : MonoBehaviour
{
    public int rotaterSpeedWhenFiring;
    public float accelerationWhenFiring;
    public int rotaterSpeedWhenNotFiring;
    public float accelerationWhenNotFiring;
    
    private Rotater rotater;
    private TurretCannonInputModuleController inputController;

    private void Start()
    {
        // The Rotater is taken from the parent object, while the input controller is on this
        // object.
        rotater = transform.parent.gameObject.GetComponent<Rotater>();
        inputController = GetComponent<TurretCannonInputModuleController>();
    }

    private void Update()
    {
        // CanFire includes the sustain window of rapid pressing, so short gaps between presses
        // keep the firing values.
        if (inputController.CanFire())
        {
            this.rotater.rotateSpeed = this.rotaterSpeedWhenFiring;
            this.rotater.acceleration = this.accelerationWhenFiring;
        }
        else
        {
            this.rotater.rotateSpeed = this.rotaterSpeedWhenNotFiring;
            this.rotater.acceleration = this.accelerationWhenNotFiring;
        }
    }
}
