/*
 * Fires the cannons in fireOrder one after another while input allows it. FixedUpdate checks the
 * input, either with sustain or raw depending on dontUseInputSustain, along with canFire and, when
 * holdButtonToAutoFire is off, a release since the last shot. fireNextCannon fires the cannon,
 * uses up ammo, swaps in the dead material, shakes the camera and moves the index on. A positive
 * wait blocks firing until the timer callback, and a zero wait chains the next cannon straight
 * away. An initialAmmo of 0 means unlimited ammo. Otherwise an empty magazine reloads in Update
 * after reloadDuration.
 */
using System;
using UnityEngine;

public class TurretCannonFire : MonoBehaviour
{
    public bool holdButtonToAutoFire = true;
    [NonSerialized]
    public bool canFire = true;
    public FireOrderObject[] fireOrder;
    public bool dontUseInputSustain;
    public AmmoProperties ammoProperties;
    
    /// <summary>
    /// Index of the next cannon in fireOrder. It wraps to 0 after the last cannon.
    /// </summary>
    [NonSerialized]
    public int currentCannonIndex;
    private float cannonFireTimer;
    private bool buttonHasBeenReleased = true;
    /// <summary>
    /// Counts the shots fired in one zero-wait chain so that the chain stops after one full pass.
    /// </summary>
    private int chainedShots;
    private CoroutineTimer fireTimer;
    private TurretCannonInputModuleController inputController;
    private CameraShakerController cameraShakerController;

    [Serializable]
    public class FireOrderObject
    {
        public GameObject cannon;
        public float waitTimeAfterFiring;
        public float camShakeAmount;
        public Material deadMaterial;
        public GameObject cannonPlane;
        [NonSerialized]
        public Material readyMaterial;
    }

    [Serializable]
    public class AmmoProperties
    {
        public int initialAmmo;
        public float reloadDuration;
        [NonSerialized]
        public int ammo;
        [NonSerialized]
        public float reloadTimer;
    }
    
    private void Start()
    {
        this.cameraShakerController = GameObject.FindWithTag("CameraShaker").GetComponent<CameraShakerController>();
        this.fireTimer = new CoroutineTimer(0f, 0f, 0f, false);
        this.ammoProperties.ammo = this.ammoProperties.initialAmmo;
        inputController = GetComponent<TurretCannonInputModuleController>();
    }
    
    private void Update()
    {
        if (!this.holdButtonToAutoFire && !inputController.CanFireRaw())
        {
            this.buttonHasBeenReleased = true;
        }
        // Reload only happens with limited ammo. Once reloadTimer passes reloadDuration, the
        // magazine refills and firing is allowed again.
        if (ammoProperties.initialAmmo > 0 && ammoProperties.ammo <= 0)
        {
            ammoProperties.reloadTimer += Time.deltaTime;
            if (ammoProperties.reloadTimer > ammoProperties.reloadDuration)
            {
                canFire = true;
                ammoProperties.reloadTimer = 0f;
                ammoProperties.ammo = ammoProperties.initialAmmo;
            }
        }
        
        // While ammo remains, the ready materials are put back every frame, so a dead material
        // stays visible only until the next Update unless the magazine is empty.
        if (ammoProperties.ammo > 0)
        {
            foreach (var fireOrderObject in fireOrder)
            {
                if (fireOrderObject.readyMaterial != null)
                {
                    fireOrderObject.cannonPlane.GetComponent<Renderer>().material = fireOrderObject.readyMaterial;
                }
            }
        }
    }
    
    private void FixedUpdate()
    {
        cannonFireTimer += Time.deltaTime;
        // && binds tighter than ||, so this reads as (CanFire and not dontUseInputSustain) or
        // (CanFireRaw and dontUseInputSustain).
        if (inputController.CanFire() && !dontUseInputSustain 
            || inputController.CanFireRaw() && dontUseInputSustain)
        {
            if (canFire)
            {
                if (holdButtonToAutoFire || buttonHasBeenReleased)
                {
                    fireNextCannon();
                }
            }
        }
    }
    
    private void fireNextCannon()
    {
        FireOrderObject fireOrderObject = fireOrder[currentCannonIndex];
        // Every cannon is fired with its default bullet index, 0.
        fireOrderObject.cannon.GetComponent<CannonController>().Fire();
        if (!holdButtonToAutoFire)
        {
            this.buttonHasBeenReleased = false;
        }
        if (this.ammoProperties.initialAmmo > 0)
        {
            this.ammoProperties.ammo--;
        }
        if (fireOrderObject.deadMaterial != null)
        {
            if (fireOrderObject.readyMaterial == null)
            {
                // The first material seen is kept, so later swaps never store the dead material as
                // the ready one.
                fireOrderObject.readyMaterial = fireOrderObject.cannonPlane.GetComponent<Renderer>().material;
            }
            fireOrderObject.cannonPlane.GetComponent<Renderer>().material = fireOrderObject.deadMaterial;
        }
        if (fireOrderObject.camShakeAmount > 0f)
        {
            // The shake points along the cannon's up direction and is scaled by camShakeAmount.
            cameraShakerController.ShakeCameraDirectional(fireOrderObject.cannon.transform.up * fireOrderObject.camShakeAmount);
        }
        currentCannonIndex++;
        if (currentCannonIndex >= fireOrder.Length)
        {
            currentCannonIndex = 0;
        }
        // A zero wait fires the next cannon immediately by recursion, at most once around
        // fireOrder and not past the last of the ammo.
        if (fireOrderObject.waitTimeAfterFiring > 0f)
        {
            chainedShots = 0;
            this.canFire = false;
            // The shared timer is reused. Its duration is set from the cannon that just fired
            // before it starts.
            this.fireTimer.TimerDuration = fireOrderObject.waitTimeAfterFiring;
            this.fireTimer.Start(base.gameObject, new Action(this.fireTimerFired));
        }
        else if (++chainedShots < fireOrder.Length && (this.ammoProperties.initialAmmo == 0 || this.ammoProperties.ammo > 0))
        {
            // For example, with 3 cannons that all have a zero wait and unlimited ammo, a single
            // fixed step fires cannons 0, 1 and 2, and then chainedShots reaches 3 and the chain
            // stops.
            fireNextCannon();
        }
        else
        {
            chainedShots = 0;
            // An empty magazine blocks firing until the reload in Update sets canFire again.
            if (this.ammoProperties.initialAmmo > 0 && this.ammoProperties.ammo <= 0)
            {
                this.canFire = false;
            }
        }
    }
    
    private void fireTimerFired()
    {
        // When the wait ends on an empty magazine, canFire stays false and only the reload can
        // turn it back on.
        if (this.ammoProperties.initialAmmo == 0 || ammoProperties.ammo > 0)
        {
            this.canFire = true;
            foreach (var fireOrderObject in fireOrder)
            {
                if (fireOrderObject.readyMaterial != null)
                {
                    fireOrderObject.cannonPlane.GetComponent<Renderer>().material = fireOrderObject.readyMaterial;
                }
            }
        }
    }
}
