/*
 * Flattens a vector onto the XY plane by zeroing its z.
 */
using UnityEngine;

public static class VectorExtensions {
    public static Vector3 XY( this Vector3 vector ) {
        return new Vector3( vector.x, vector.y, 0 );
    }
}
