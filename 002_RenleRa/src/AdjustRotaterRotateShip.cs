using UnityEngine;

public class AdjustRotaterRotateShip : MonoBehaviour {

    /// <summary>
    /// Copied into the parent Rotater once at Start; later edits have no effect.
    /// </summary>
    public float rotateShip; //float to be copied into the parent's rotater
    private Rotater rotater;

    void Start()
    {
        rotater = transform.parent.gameObject.GetComponent<Rotater>();
        rotater.rotateShip = rotateShip;
    }
}
