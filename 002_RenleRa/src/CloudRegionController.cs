/*
 * Places and sizes one cloud region around a point of interest, then switches its cloud pieces'
 * colliders on and off as the ship's hit sphere enters and leaves it. Setup must run once after
 * instantiation. It spawns one cloud piece at each child marker of a small, medium or large layout
 * prefab, moves and scales the region to cover the requested radius, and parents it to the given
 * tile. The pieces' own triggers only respond while the region has enabled their colliders.
 */
using UnityEngine;

public class CloudRegionController : MonoBehaviour {
    public Transform componentsParentTransform;
    public GameObject cloudRegionComponentPrefab;
    
    public GameObject cloudRegionLayoutSmall;
    public GameObject cloudRegionLayoutMedium;
    public GameObject cloudRegionLayoutLarge;

    private static readonly Rangef OffsetPercentageRange = new Rangef(0, 0.15f);
    private static readonly float SmallLayoutBaseScale = 130;
    private static readonly float MediumLayoutBaseScale = 250;
    private static readonly float LargeLayoutBaseScale = 450;
    private static readonly float SmallColliderSize = 145f;
    private static readonly float MediumColliderSize = 244f;
    private static readonly float LargeColliderSize = 355f;
    private static readonly float MaximumRadiusSmall = 95;
    private static readonly float MaximumRadiusMedium = 200;

    public void Setup(Vector3 centerPoint, float radius, GameObject baseTile) {
        // The radius is enlarged by a random 0 to 15 percent, and the center is jittered by up to
        // that same fraction of the new radius. For example, radius 100 with 0.1 becomes 110, and
        // the center moves up to 11 units in x/y. Since insideUnitCircle is 2D, z is unchanged.
        float percentage = OffsetPercentageRange.RandomValue();
        radius += radius * percentage;
        centerPoint += (Vector3)Random.insideUnitCircle * radius * percentage;
        GameObject layoutPrefab;
        float layoutBaseScale;
        float colliderSize;
        // The layout is bucketed by the enlarged radius: below 95 is small, below 200 is medium,
        // and anything else is large. The 110 example picks medium.
        if (radius < MaximumRadiusSmall) {
            layoutPrefab = cloudRegionLayoutSmall;
            layoutBaseScale = SmallLayoutBaseScale;
            colliderSize = SmallColliderSize;
        } else if (radius < MaximumRadiusMedium) {
            layoutPrefab = cloudRegionLayoutMedium;
            layoutBaseScale = MediumLayoutBaseScale;
            colliderSize = MediumColliderSize;
        } else {
            layoutPrefab = cloudRegionLayoutLarge;
            layoutBaseScale = LargeLayoutBaseScale;
            colliderSize = LargeColliderSize;
        }

        Transform selfTransform = GetComponent<Transform>();

        Transform layoutTransform = layoutPrefab.GetComponent<Transform>();
        // spawn the components
        foreach (Transform componentPlacement in layoutTransform) {
            GameObject instance = Instantiate(cloudRegionComponentPrefab, componentPlacement.position, Quaternion.identity) as GameObject;
            instance.GetComponent<Transform>().parent = componentsParentTransform;
        }

        selfTransform.position = centerPoint;
        // This scales the layout so its base size spans the diameter. For 110 with the medium base
        // 250, the scale is 220 / 250 = 0.88 on x and y.
        selfTransform.localScale = new Vector3(radius * 2 / layoutBaseScale, radius * 2  /layoutBaseScale, 1);

        // The collider size is in local units, so Unity scales it with the transform along with
        // the layout.
        GetComponent<SphereCollider>().radius = colliderSize;
        selfTransform.parent = baseTile.GetComponent<Transform>();
    }

    #region Unity Callbacks

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("ShipHitSphere")) {
            foreach (Transform cloudRegionComponentPlacement in componentsParentTransform) {
                // Each piece's sphere collider is enabled while the ship is inside, so the pieces'
                // own trigger checks, which fade them, only apply near the ship.
                cloudRegionComponentPlacement.GetComponent<SphereCollider>().enabled  = true;
            }
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.CompareTag("ShipHitSphere")) {
            foreach (Transform cloudRegionComponentPlacement in componentsParentTransform) {
                cloudRegionComponentPlacement.GetComponent<SphereCollider>().enabled = false;
            }
        }
    }

    #endregion
}
