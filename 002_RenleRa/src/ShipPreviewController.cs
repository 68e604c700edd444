/*
 * Shows a ship's preview sprite from the ship manager, switching to its locked image plus a lock
 * overlay when the ship is locked, and can play a shake animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipPreviewController : MonoBehaviour {

    public GameObject lockObject;
    Animator animator;
    Image previewImage;

    void Awake() {
        this.animator = this.GetComponent<Animator>();
        this.previewImage = this.GetComponent<Image>();
    }

    // #### PUBLIC METHODS ####

    public void SetPreviewImage(int shipIndex, bool unlocked) {

        this.lockObject.SetActive(!unlocked);

        if (unlocked) {
            // shipIndex must be a valid index into the ship manager's ships.
            this.previewImage.sprite = Singleton<GameManager>.SharedInstance.shipManager.ships[shipIndex].displayImage;
        } else {
            this.previewImage.sprite = Singleton<GameManager>.SharedInstance.shipManager.ships[shipIndex].lockedImage;
        }
    }

    public void PlayLockedAnimation() {
        this.animator.SetTrigger("Shake");
    }
}
