/*
 * Throws a dead friend clear with physics. Start applies an upward impulse, a half-strength push
 * away from an active Ship-tagged object, and a spin; FixedUpdate then adds custom downward
 * gravity.
 */
using UnityEngine;

public class FriendDead : MonoBehaviour
{

    private GameObject				ship;

    public float					gravity		= 1.0f;
    public float					jumpForce	= 1.0f;
    public float					spin		= 100f;

    void Start()
    {
        this.ship = GameObject.FindWithTag("Ship");
        this.GetComponent<Rigidbody>().AddForce(new Vector3(0.0f, this.jumpForce, 0.0f), ForceMode.Impulse);
        if (this.ship != null && this.ship.activeSelf)
        {
            Vector3 angle = (this.transform.position - this.ship.transform.position).normalized;
            angle = new Vector3(angle.x, angle.y, 0.0f);
            this.GetComponent<Rigidbody>().AddForce(angle * this.jumpForce * 0.5f, ForceMode.Impulse);
        }

        // Spin is positive about z left of the ship, and negative otherwise or with no active
        // ship; jumpForce 1 at x 2 with the ship at x 0 gives push (0.5, 0, 0) and negative spin.
        if (this.ship != null && this.ship.activeSelf && this.transform.position.x < this.ship.transform.position.x)
        {
            this.GetComponent<Rigidbody>().AddTorque(new Vector3(0.0f, 0.0f, this.spin), ForceMode.Impulse);
        }
        else
        {
            this.GetComponent<Rigidbody>().AddTorque(new Vector3(0.0f, 0.0f, -this.spin), ForceMode.Impulse);
        }
    }

    void FixedUpdate()
    {
        this.GetComponent<Rigidbody>().AddForce(Vector3.down * this.gravity, ForceMode.Acceleration);
    }
}
