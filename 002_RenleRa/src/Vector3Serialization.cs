/*
 * Converts a Vector3 to and from a string-keyed dictionary with "x", "y" and "z" entries, for
 * JSON-style storage.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Vector3Serialization {

    public static Vector3 CreateFromDictionary( Dictionary<string, object> dictionary ) {
        // Each component starts at zero before JSONHelper.GetFloat is handed it by reference with
        // its key.
        Vector3 returnVector = Vector3.zero;

        JSONHelper.GetFloat( ref returnVector.x, "x", dictionary );
        JSONHelper.GetFloat( ref returnVector.y, "y", dictionary );
        JSONHelper.GetFloat( ref returnVector.z, "z", dictionary );

        return returnVector;
    }

    public static Dictionary<string, object> ToDictionary( this Vector3 vector ) {
        return new Dictionary<string, object> {
            { "x", vector.x },
            { "y", vector.y },
            { "z", vector.z },
        };
    }
}
