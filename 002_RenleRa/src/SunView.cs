/*
 * Component whose constructor, Start and Update are all empty, so it does nothing.
 */
using UnityEngine;

public class SunView : MonoBehaviour
{
    public SunView()
    {
    }

    private void Start ()
    {
    }
    
    private void Update ()
    {
    }
}
