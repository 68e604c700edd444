/*
 * A serializable sphere given by a center transform and a radius, used to sample random 2D points
 * and to test containment. RandomPositionInSpheres2D combines these: it picks a random include
 * sphere, samples a point in it, and rejects the point if any exclude sphere contains it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SphereDefiner {
    public Transform centerPointTransform;
    public float radius;

    public SphereDefiner (Transform centerPointTransform, float radius) {
        this.centerPointTransform = centerPointTransform;
        this.radius = radius;
    }
   
    public Vector3 RandomPointInside2D() {
        // insideUnitCircle lies in x/y, so the point keeps the center's z.
        return ((Vector3)Random.insideUnitCircle * radius) + centerPointTransform.position;
    }

    public bool Contains(Vector3 point) {
        // The comparison is strictly less-than, so points exactly on the surface count as outside.
        return ((point - centerPointTransform.position).sqrMagnitude) < radius * radius;
    }

    public static Vector3 RandomPositionInSpheres2D(IList<SphereDefiner> includeSpheres,
        IList<SphereDefiner> excludeSpheres) {
        
        Vector3 asteroidPosition;
        bool searchAgain;
        do {
            searchAgain = true;
            SphereDefiner includeSphere = includeSpheres.RandomValue();
            asteroidPosition = includeSphere.RandomPointInside2D();

            if (excludeSpheres != null) {
                foreach (var excludeSphere in excludeSpheres) {
                    if (excludeSphere.Contains(asteroidPosition)) {
                        searchAgain = false;
                        break;
                    }
                }
            }
        } while (!searchAgain);

        return asteroidPosition;
    }

    public Vector3 position {
        get {
            return centerPointTransform.position;
        }
    }
}
