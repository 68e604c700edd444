/*
 * Keeps a BoxCollider centred on the main camera's x and y at z 0. Each frame it is sized to the
 * camera's visible area at that depth, minus framePadding per axis.
 */
using UnityEngine;

public class ScreenBoxController : MonoBehaviour
{
  private Camera cam;

  private BoxCollider boxCollider;

  public float framePadding = 10;
  
  void Start ()
  {
    cam = Camera.main;

    boxCollider = GetComponent<BoxCollider>();

    positionScreenBox();
  }
  
  void Update ()
  {
    positionScreenBox();
  }

  void positionScreenBox() {
    transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y, 0);

    Vector3 lowerLeft = cam.ViewportToWorldPoint(new Vector3(0f, 0f, Mathf.Abs(cam.transform.position.z)));
    Vector3 upperRight = cam.ViewportToWorldPoint(new Vector3(1f, 1f, Mathf.Abs(cam.transform.position.z)));

    // If the view at that depth spans 100 by 60 and the padding is 10, the box becomes 90 by 50 by
    // 10. The distance |camera z| reaches the z 0 plane only when the camera looks along z.
    boxCollider.size = new Vector3(Mathf.Abs(lowerLeft.x - upperRight.x) - framePadding, Mathf.Abs(lowerLeft.y - upperRight.y) - framePadding, 10);
  }
}
