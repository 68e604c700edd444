/*
 * Draws a save-slot button either as an empty slot or with collected/maximum counters and a
 * completion percentage, taking the maximums from the GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveSlotButtonController : MonoBehaviour {

    public GameObject emptyMessageGO;
    public GameObject counterGO;
    public Text friendCounter;
    public Text bossCounter;
    public Text shipBadgeCounter;
    public Text percentageCounter;

    /// <summary>
    /// Empty-slot shortcut that passes zero counts and a zero percentage.
    /// </summary>
    public void SetupButton(bool isEmpty) {
        SetupButton(
            0,
            0, 
            0, 
            0f, 
            isEmpty
        );
    }

    public void SetupButton(int friendQuantity, int bossQuantity, int shipBadgeQuantity, float percentage, bool isEmpty) {
        if (isEmpty) {
            this.emptyMessageGO.SetActive(true);
            this.counterGO.SetActive(false);
            // The percentage label is still written on an empty slot, as 0 formatted with P1.
            this.percentageCounter.text = 0f.ToString("P1");
        }
        else {
            this.emptyMessageGO.SetActive(false);
            this.counterGO.SetActive(true);

            int maxFriendQuantity, maxBossQuantity, maxShipBadgeQuantity;
            Singleton<GameManager>.SharedInstance.GetCompletionMaximums(out maxFriendQuantity, out maxBossQuantity, out maxShipBadgeQuantity);

            this.friendCounter.text = this.totalString(friendQuantity, maxFriendQuantity);
            this.bossCounter.text = this.totalString(bossQuantity, maxBossQuantity);
            this.shipBadgeCounter.text = this.totalString(shipBadgeQuantity, maxShipBadgeQuantity);
            // P1 multiplies by 100 and keeps one decimal, so percentage is a fraction: 0.425 shows
            // as 42.5 percent, in a culture-dependent format.
            this.percentageCounter.text = percentage.ToString("P1");
        }
    }

    // #### PRIVATE METHODS ####

    private string totalString(int collected, int total) {
        // For example, 3 collected out of 10 gives "3/10".
        return string.Format("{0}/{1}", collected.ToString(), total.ToString());
    }

}
