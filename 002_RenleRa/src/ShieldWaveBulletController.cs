/*
 * Slows the bullet every fixed step by decreaseSpeedAmount per second, with 0.1 as the lowest
 * speed.
 */
using UnityEngine;

public class ShieldWaveBulletController : MonoBehaviour
{
    public float decreaseSpeedAmount;
    
    private BulletController bulletController;

    private void Start()
    {
        bulletController = GetComponent<BulletController>();
    }

    private void FixedUpdate()
    {
        // For example, a speed of 0.3 with a decrease of 20 and a 0.02 step would drop to -0.1, so
        // it is set to 0.1 instead.
        if (bulletController.speed - this.decreaseSpeedAmount * Time.deltaTime < 0.1f)
        {
            bulletController.speed = 0.1f;
        }
        else
        {
            bulletController.speed -= this.decreaseSpeedAmount * Time.deltaTime;
        }
    }
}
