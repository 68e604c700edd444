/*
 * Each frame after other updates, while the tagged ship exists and is active and TimeManager
 * reports time scale as active, nudges every listed transform toward the ship. Each nudge combines
 * the unit direction to the ship with translationAmounts through MathUtilities.HadamardProduct,
 * then adds offset. Because it adds to position every frame, these shifts build up over time.
 */
using UnityEngine;

public class BossLookTowardsShip : MonoBehaviour
{
	public Transform[] lookingObjectTransforms;
	public Vector3 translationAmounts;
	public Vector3 offset;

    private GameObject ship;
	private Transform shipTransform;

	// Use this for initialization
	private void Start()
    {
	    // The ship is looked up once here, so every later frame works from this reference and its
	    // cached transform.
	    ship = GameObject.FindWithTag("Ship");
        shipTransform = ship.transform;
	}
	
	private void LateUpdate()
	{
	    // The checks run outermost first, so the ship's transform is only read once the ship is
	    // known to exist and be active.
	    if ( ship != null )
	    {
	        if ( ship.activeSelf )
	        {
	            if ( TimeManager.timeScaleActive )
	            {
	                foreach ( Transform transform in lookingObjectTransforms )
	                {
                        // Normalizing makes the nudge depend only on the direction to the ship,
                        // not on how far away it is.
                        Vector3 unscaledDirection = (shipTransform.position - transform.position).normalized;
	                    transform.position += MathUtilities.HadamardProduct( unscaledDirection , translationAmounts ) + offset;
	                }
	            }
	        }
	    }
	}
}
