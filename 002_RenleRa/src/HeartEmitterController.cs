/*
 * Emits hearts after a randomized delay. Update counts numHearts down, spawning one heart every
 * heartFrequencyDelay seconds. On the tick after the last heart, it can start a coroutine that
 * spawns one random powerup a second later, set to move toward the ship.
 */
using UnityEngine;
using System.Collections;

public class HeartEmitterController : MonoBehaviour
{
    public GameObject		heart;
    public bool             alsoSpawnPowerup;
    public GameObject		powerup0;
    public GameObject		powerup1;
    public GameObject		powerup2;
    public int				numHearts				= 5;
    public int				healthPerHeart			= 1;
    public float			heartFrequencyDelay		= 0.5f;

    public float			heartStartDelay			= 2f;
    public float            spawnedPowerupSpeed     = 1.0f;

    private float			timer					= 0;
    private bool			started					= false;

    void Start()
    {
        // The delay becomes a random value from half to one and a half times the set one, so the
        // default 2 gives 1 to 3 seconds.
        this.heartStartDelay = Random.Range(this.heartStartDelay * 0.5f, this.heartStartDelay * 1.5f);
    }

    void Update()
    {
        if (!this.started && this.timer > this.heartStartDelay)
        {
            this.started = true;
            this.timer = 0;
        }
        else if (this.started)
        {
            if (this.timer > this.heartFrequencyDelay)
            {
                if (this.numHearts > 0)
                {
                    this.spawnHeart();
                }
                else
                {
                    if (this.alsoSpawnPowerup)
                    {
                        StartCoroutine(this.spawnPowerup());
                    }
                }
                // Also decrements on the powerup tick, so numHearts ends at -1 and the check below
                // stops the timer, ending spawning. With 5 hearts and 0.5 s, hearts come about 0.5
                // to 2.5 s after starting and the powerup tick at 3 s.
                this.numHearts--;
                this.timer = 0;
            }
        }
        if (this.numHearts > -1)
        {
            this.timer += Time.deltaTime;
        }
    }

    void spawnHeart()
    {
        GameObject heartClone = Instantiate(this.heart, this.transform.position, Quaternion.identity) as GameObject;
        heartClone.GetComponent<PowerupController>().healthRecharge = this.healthPerHeart;
    }

    IEnumerator spawnPowerup()
    {
        yield return new WaitForSeconds(1.0f);

        // The integer Range excludes its upper bound, so 0, 1 and 2 are equally likely.
        int ran = Random.Range(0, 3);
        GameObject whichPowerup = this.powerup0;
        if (ran == 1)
        {
            whichPowerup = this.powerup1;
        }
        else if (ran == 2)
        {
            whichPowerup = this.powerup2;
        }
        GameObject powerupClone = Instantiate(whichPowerup, this.transform.position, Quaternion.identity) as GameObject;
        powerupClone.GetComponent<PowerupController>().moveTowardShip = true;
        powerupClone.GetComponent<PowerupController>().speed = this.spawnedPowerupSpeed;
    }

}
