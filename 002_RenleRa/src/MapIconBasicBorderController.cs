/*
 * Map icon that shows a bordered or unbordered look by swapping the plane's material and hides by
 * toggling the plane's renderer. It exposes the plane holder as the object the minimap positions.
 */
using UnityEngine;

public class MapIconBasicBorderController : MonoBehaviour, IBorderControl, IMapIcon {

    public GameObject plane;
    public GameObject planeHolder;
    public Material unborderedMaterial;
    public Material borderedMaterial;

    private bool _bordered;
    public bool bordered {
        get {
            return _bordered;
        }
        set {
            // Skip the material swap when the value is unchanged.
            if (_bordered == value) {
                return;
            }

            _bordered = value;

            plane.GetComponent<Renderer>().material = _bordered ? borderedMaterial : unborderedMaterial;
        }
    }

    public bool hidden {
        set {
            plane.GetComponent<Renderer>().enabled = !value;
        }
    }


    public GameObject displayObject {
        get {
            return planeHolder;
        }
    }

}
