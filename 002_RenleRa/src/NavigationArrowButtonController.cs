/*
 * Shows or hides a left and a right arrow by activating or deactivating their objects, with Both
 * acting on the pair. Only the named arrows change, so the other keeps its state.
 */
using UnityEngine;

public class NavigationArrowButtonController : MonoBehaviour {

    public GameObject leftArrow;
    public GameObject rightArrow;

    public enum Direction {
        Left,
        Right,
        Both
    }

    public void ShowNavigationArrow(Direction arrow) {
        if (arrow == Direction.Left) {
            leftArrow.SetActive(true);
        }
        else if (arrow == Direction.Right) {
            rightArrow.SetActive(true);
        }
        else if (arrow == Direction.Both) {
            rightArrow.SetActive(true);
            leftArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Mirrors ShowNavigationArrow, setting the same objects inactive.
    /// </summary>
    public void HideNavigationArrow(Direction arrow) {
        if (arrow == Direction.Left) {
            leftArrow.SetActive(false);
        }
        else if (arrow == Direction.Right) {
            rightArrow.SetActive(false);
        }
        else if (arrow == Direction.Both) {
            rightArrow.SetActive(false);
            leftArrow.SetActive(false);
        }
    }

}
