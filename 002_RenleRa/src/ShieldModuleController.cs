/*
 * Raises and lowers a shield from move input in FixedUpdate. Any non-zero input lowers it, unless
 * shieldStaysUpDuringRotation is set, and no input while it is down raises it. Raising takes many
 * fixed steps. The plane first grows toward a "pop" size that scales with how long the shield was
 * down (counted in Update), then shrinks back to its start scale, and only then is isDown cleared.
 * ShieldDownEvent fires on each lowering, and ShieldUpEvent fires on every raising step.
 */
using UnityEngine;

public class ShieldModuleController : ModuleController
{
    public float shieldDownScaleFactor = 0.85f;
    public bool shieldStaysUpDuringRotation;
    public GameObject shieldPlane;
    public GameObject shieldCollider;
    public float growthRate = 55f;
    public float impactDamageDealt = 0.25f;
    public float impactForceDealt = 11f;
    public float impactForceResistance;
    public float maxPopScaleFactor = 1f;
    public float popDamageFactor = 1f;
    public float popImpactFactor = 1f;
    public float chargeTimeForMaxPop = 0.5f;
    
    /// <summary>
    /// These flags record the raising phase for other components: isGrowing during growth,
    /// isShrinking during shrink-back, and isDown from lowering until the shrink finishes.
    /// </summary>
    [System.NonSerialized]
    public bool isGrowing;
    [System.NonSerialized]
    public bool isShrinking;
    [System.NonSerialized]
    public bool isDown;

    private Vector3 initialScale;
    private Vector3 initialColliderScale;
    private ShieldCollider shieldColliderController;
    /// <summary>
    /// Holds the seconds spent down, capped at chargeTimeForMaxPop. It sets how large the next pop
    /// grows.
    /// </summary>
    private float currentPopCharge;

    public event System.Action<ShieldModuleController> ShieldUpEvent;
    public event System.Action<ShieldModuleController> ShieldDownEvent;

    protected virtual void Start()
    {
        this.initialScale = this.shieldPlane.transform.localScale;
        this.initialColliderScale = this.shieldCollider.transform.localScale;
    }
    
    protected virtual void Update()
    {
        if (isDown && currentPopCharge < chargeTimeForMaxPop)
        {
            currentPopCharge += Time.deltaTime;
            if (currentPopCharge > chargeTimeForMaxPop) {
               currentPopCharge = chargeTimeForMaxPop;
            }
        }
    }
    
    protected virtual void FixedUpdate()
    {
        // inputMoveDirection is inherited from ModuleController. Zero input keeps calling ShieldUp
        // on every fixed step until isDown is cleared.
        if (inputMoveDirection == Vector3.zero)
        {
            if (this.isDown)
            {
                ShieldUp();
            }
            return;
        }
        if (!shieldStaysUpDuringRotation)
        {
            ShieldDown();
        }
    }

    public virtual void ShieldDown()
    {
        this.shieldPlane.SetActive(false);
        // When lowered, the plane is hidden and pre-shrunk, and the collider is reduced to 0.1 so
        // it barely blocks anything.
        this.shieldPlane.transform.localScale = this.shieldDownScaleFactor * initialScale;
        this.shieldCollider.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        this.isGrowing = false;
        this.isShrinking = false;
        this.isDown = true;
        if (ShieldDownEvent != null)
        {
            ShieldDownEvent(this);
        }
    }

    public virtual void ShieldUp()
    {
        this.shieldPlane.SetActive(true);
        // For example, with maxPopScaleFactor 1.5 and 0.25 of 0.5 seconds charged, the factor is
        // 0.5 × 0.5 + 1 = 1.25. With the default of 1 there is no pop beyond the start scale.
        float actualMaxPopFactor = (maxPopScaleFactor - 1f) * (currentPopCharge / chargeTimeForMaxPop) + 1f;
        if (!this.shieldStaysUpDuringRotation)
        {
            // Growth phase: the collider jumps straight to the full pop size while the plane grows
            // by growthRate per second on every axis.
            if (this.shieldPlane.transform.localScale.x < initialScale.x * actualMaxPopFactor && !this.isShrinking)
            {
                this.shieldCollider.transform.localScale = this.initialColliderScale * actualMaxPopFactor;
                this.shieldPlane.transform.localScale += new Vector3(this.growthRate * Time.deltaTime,this.growthRate * Time.deltaTime,this.growthRate * Time.deltaTime);
                this.isGrowing = true;
            }
            else if (!this.isShrinking)
            {
                // The pop size has been reached, so the collider returns to normal, shrinking
                // starts and the charge is spent.
                this.shieldCollider.transform.localScale = this.initialColliderScale;
                this.isGrowing = false;
                this.isShrinking = true;
                currentPopCharge = 0f;
            }
            else
            {
                if (this.isShrinking && this.shieldPlane.transform.localScale.x > initialScale.x)
                {
                    this.shieldPlane.transform.localScale -= new Vector3(this.growthRate * Time.deltaTime, this.growthRate * Time.deltaTime, this.growthRate * Time.deltaTime);
                    if (ShieldUpEvent != null)
                    {
                        // Shrink steps raise the event and return early so that isDown stays set
                        // and FixedUpdate keeps calling ShieldUp.
                        ShieldUpEvent(this);
                    }
                    return;
                }
                else
                {
                    // Snapping to the exact start scale removes any overshoot from the last shrink
                    // step, and clearing isDown ends the raising.
                    this.shieldPlane.transform.localScale = this.initialScale;
                    this.isShrinking = false;
                    this.isDown = false;
                }
            }
        }
        if (ShieldUpEvent != null)
        {
            ShieldUpEvent(this);
        }
    }
}
