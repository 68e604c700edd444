/*
 * Each frame while the ship is active, moves this object to the side of its parent's sphere that
 * faces the ship. The distance from the parent's centre is the sum of both scaled collider radii,
 * so the two spheres just touch.
 */
using UnityEngine;

public class SupernovaWhiteDwarfAITargetController : MonoBehaviour
{
    private Transform selfTransform;
    private SphereCollider sphereCollider;
    private Transform parentTransform;
    private SphereCollider parentSphereCollider;
    private GameObject ship;
    private Transform shipTransform;
    
    public SupernovaWhiteDwarfAITargetController()
    {
    }

    private void Awake ()
    {
        selfTransform = GetComponent< Transform >();
        sphereCollider = GetComponent< SphereCollider >();
        parentTransform = transform.parent;
        parentSphereCollider = parentTransform.GetComponent< SphereCollider >();
    }
    
    private void Start ()
    {
        ship = GameObject.FindWithTag( "Ship" );

        if( GameObjectUtilities.NotNullAndActive( ship ) )
        {
            shipTransform = ship.GetComponent< Transform >();
        }
    }
    
    private void Update ()
    {
        if( GameObjectUtilities.NotNullAndActive( ship ) )
        {
            float scaledTargetRadius = sphereCollider.radius * selfTransform.localScale.x;
            float scaledParentRadius = parentSphereCollider.radius * parentTransform.localScale.x; 

            Vector3 vecToShip = (shipTransform.position - parentTransform.position).normalized;

            // E.g. a parent radius of 0.5 at scale 4 and an own radius of 0.5 at scale 1 place it
            // 2.5 units from the parent's centre toward the ship; only the x scale is read.
            selfTransform.position = parentTransform.position + vecToShip * (scaledTargetRadius + scaledParentRadius);     
        }
    }
}
