using UnityEngine;

/// <summary>
/// Moves the TV frame's corner bones so the frame takes the given aspect ratio around its centre
/// line.
/// </summary>
public class MapTVController : MonoBehaviour {

    // References
    public GameObject topLeftBone;
    public GameObject topCenterBone;
    public GameObject topRightBone;
    public GameObject bottomLeftBone;
    public GameObject bottomCenterBone;
    public GameObject bottomRightBone;

    /// <summary>
    /// Sets the aspect ratio of the TV. This method uses the current vertical span and centers the TV when aspect ratio changes
    /// </summary>
    /// <param name="aspectRatio">Aspect ratio.</param>
    public void SetAspectRatio(float aspectRatio) {
        // Height stays fixed and width follows from it: a span of 2 at ratio 1.5 puts each corner
        // 1.5 from the centre.
        float verticalSpan = topCenterBone.transform.position.y - bottomCenterBone.transform.position.y;

        Vector3 newPosition;

        // Set top left
        newPosition = topLeftBone.transform.position;
        // Left corners go to plus x and right corners to minus x, so the x axis of these bones
        // runs opposite to the names.
        newPosition.x = topCenterBone.transform.position.x + verticalSpan * aspectRatio / 2;

        topLeftBone.transform.position = newPosition;

        // Set top right
        newPosition = topRightBone.transform.position;
        newPosition.x = topCenterBone.transform.position.x - verticalSpan * aspectRatio / 2;

        topRightBone.transform.position = newPosition;

        // Set bottom left
        newPosition = bottomLeftBone.transform.position;
        newPosition.x = bottomCenterBone.transform.position.x + verticalSpan * aspectRatio / 2;

        bottomLeftBone.transform.position = newPosition;

        // Set bottom right
        newPosition = bottomRightBone.transform.position;
        newPosition.x = bottomCenterBone.transform.position.x - verticalSpan * aspectRatio / 2;

        bottomRightBone.transform.position = newPosition;
    }
}
