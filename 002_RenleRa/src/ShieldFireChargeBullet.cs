/*
 * Charges a shot while the shield module is down, up to bulletMaxChargeTime seconds. On a ShieldUp
 * event that arrives while the shield is growing, it fires one bullet whose speed follows the
 * charge, then blocks firing until the recharge timer calls rechargeBullet. Every ShieldUp event
 * resets the charge, and ShieldModuleController raises that event on each step of raising the
 * shield, so canFireBullet is what keeps this to one shot per recharge.
 */
using UnityEngine;

public class ShieldFireChargeBullet : MonoBehaviour
{
    public GameObject shieldBullet;
    public CoroutineTimer shieldBulletRechargeTimer;
    public float bulletMinSpeed;
    public float bulletMaxSpeed;
    public float bulletMinChargeTime;
    public float bulletMaxChargeTime;
    
    private bool canFireBullet = true;
    private float currentCharge;
    private ShieldModuleController shieldModuleController;

    private void Awake()
    {
        shieldModuleController = GetComponent<ShieldModuleController>();
    }

    private void OnEnable()
    {
        // Awake has already cached the module, so subscribing when the component is enabled and
        // unsubscribing when it is disabled keeps the two balanced.
        shieldModuleController.ShieldUpEvent += shieldUpEventHandler;
    }
    
    private void OnDisable()
    {
        shieldModuleController.ShieldUpEvent -= shieldUpEventHandler;
    }
    
    private void Update()
    {
        if (shieldModuleController.isDown && currentCharge < bulletMaxChargeTime)
        {
            this.currentCharge += Time.deltaTime;
            // The charge is capped, so a long time spent down counts the same as
            // bulletMaxChargeTime.
            if (this.currentCharge > bulletMaxChargeTime)
            {
                this.currentCharge = bulletMaxChargeTime;
            }
        }
    }

    private void shieldUpEventHandler(ShieldModuleController shieldModuleController)
    {
        if (shieldModuleController.isGrowing && shieldBullet && canFireBullet)
        {
            fireShieldBullet(currentCharge);
            canFireBullet = false;
            shieldBulletRechargeTimer.Start(gameObject, rechargeBullet);
        }

        currentCharge = 0f;
    }

    private void rechargeBullet()
    {
        canFireBullet = true;
    }

    private void fireShieldBullet(float charge)
    {
        // The bullet appears 10 units along the shield's up direction and is parented to the
        // object tagged "Ship".
        GameObject bulletGameObject = (GameObject) Instantiate(shieldBullet, this.transform.position + this.transform.up * 10f, this.transform.rotation);
        bulletGameObject.transform.parent = GameObject.FindWithTag("Ship").transform;
        
        // Speed is mapped linearly from charge. For example, with charge times 0.1 to 0.5 and
        // speeds 10 to 30, a charge of 0.3 gives 0.5 × 20 + 10 = 20. A charge below the minimum
        // gives a speed below bulletMinSpeed.
        float newSpeed = (charge - bulletMinChargeTime) / (bulletMaxChargeTime - bulletMinChargeTime) 
                         * (bulletMaxSpeed - bulletMinSpeed) + bulletMinSpeed;
        
        var bulletController = bulletGameObject.GetComponent<BulletController>();
        bulletController.speed = newSpeed;
    }
}
