using UnityEngine;

/// <summary>
/// One segment of a current; it pushes the ship along its up axis and steers it back toward the
/// centre line.
/// </summary>
public class CurrentComponentController : MonoBehaviour
{
    #region Exposed Properties

    public Transform particleSystemTransform;

    [SerializeField, HideInInspector] private float _pushForce;
    // The force added to the ship's current velocity within the current.
    public float pushForce { get { return _pushForce; } set { _pushForce = value; } }

    [SerializeField, HideInInspector] private Rangef _centeringForceRange;
    // The force added to the ship's current velocity within the current in the tangental axis to push them towards the centerline.
    public Rangef centeringForceRange { get { return _centeringForceRange; } set { _centeringForceRange = value; } }

    #endregion
    #region Private

    private Transform selfTransform;
    private BoxCollider boxCollider;
    private Transform shipTransform;
    private HealthAndDamageNew shipHD;

    #endregion

    #region MonoBehaviour Messages

    private void Awake()
    {
        selfTransform = GetComponent<Transform>();
        boxCollider = GetComponent<BoxCollider>();
    }

    private void Start()
    {
        GameObject ship = GameObject.FindWithTag("Ship");
        shipTransform = ship.GetComponent<Transform>();
        shipHD = ship.GetComponent<HealthAndDamageNew>();
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, GetComponent<BoxCollider>().size.MaximumComponent());
    }

    #endregion

    #region Externally Available Methods

    /// <summary>
    /// Padding is cut from both ends of the collider; e.g. length 10 and padding 1 gives a collider
    /// 8 long. Particles start at the segment's back end.
    /// </summary>
    public void Setup(float pushForce, Rangef centeringForceRange, float segmentLength, float colliderPadding, float colliderWidth)
    {
        this.pushForce = pushForce;
        this.centeringForceRange = centeringForceRange;
        GetComponent<BoxCollider>().size = new Vector3(colliderWidth, segmentLength - (colliderPadding * 2f), colliderWidth);
        Transform selfTransform = GetComponent<Transform>();
        particleSystemTransform.position = selfTransform.position - selfTransform.up * segmentLength/2f;
    }

    #endregion

    #region Private Methods

    private void OnTriggerStay(Collider other)
    {
        // Skipped while time is paused, since OnTriggerStay still runs and would keep adding
        // impulses.
        if (other.CompareTag("ShipHitSphere") && TimeManager.timeScaleActive)
        {
            shipHD.Impact(pushForce, selfTransform.up, false, ForceMode.Impulse);

            Vector3 centeringDirection = selfTransform.right;
            // If the centering direction is negative, flip it. The component is moving off center from the current, so current should be attempting to steer it back toward the center.
            if (Vector3.Dot(centeringDirection, selfTransform.position - shipTransform.position) < 0f)
            {
                centeringDirection *= -1f;
            }
            // Pull grows from Minimum at the centre to Maximum one collider width away; distance
            // is to the segment centre, so movement along the current raises it too.
            float centeringForce = Mathf.Lerp(centeringForceRange.Minimum, centeringForceRange.Maximum, Vector3.Distance(shipTransform.position, selfTransform.position) / boxCollider.size.x);
            shipHD.Impact(centeringForce, centeringDirection, false, ForceMode.Impulse);
        }
    }

    #endregion
}
