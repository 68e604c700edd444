/*
 * Holds a hub screen's stage object behind a virtual property that subclasses override to act on
 * assignment.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HubViewController : ViewController
{
    protected GameObject _stage;

    public virtual GameObject stage {
        get {
            return _stage;
        }
        set {
            _stage = value;
        }
    }
}
