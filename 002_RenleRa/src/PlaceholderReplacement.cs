/*
 * On Awake, spawns replacementPrefab at this object's position and rotation under the same parent,
 * optionally copying its local scale. It then tells the handlers on this object and/or the listed
 * handlers about the swap, and destroys itself. Handlers are called only when a replacement was
 * made.
 */
using UnityEngine;

public class PlaceholderReplacement : MonoBehaviour, ICancellablePlaceholder {
    public GameObject replacementPrefab;
    public bool notifySelf;
    public bool replacementInheritsScale = true;
    public MonoBehaviour[] notificationHandlers;
    public bool cancelled { get; set; }

    void Awake() {
        // If the placeholder is marked cancelled before Awake runs, it stays in place: nothing
        // spawns and it is not destroyed.
        if (cancelled)
            return;

        GameObject replacement = null;
        if (replacementPrefab != null) {
            var ourTransform = GetComponent<Transform>();
            replacement = Instantiate(replacementPrefab, ourTransform.position,
                                      ourTransform.rotation) as GameObject;
            var replacementTransform = replacement.GetComponent<Transform>();
            replacementTransform.parent = ourTransform.parent;

            if (replacementInheritsScale)
                replacementTransform.localScale = ourTransform.localScale;
        }

        if (replacement != null && notifySelf) {
            var handlers = gameObject.GetInterfaces<IPlaceholderReplacementNotificationHandler>();
            foreach (var handler in handlers)
                handler.PlaceholderReplaced(gameObject, replacement);
        }

        if (replacement != null && notificationHandlers.Length > 0) {
            foreach (var handler in notificationHandlers)
                (handler as IPlaceholderReplacementNotificationHandler).PlaceholderReplaced(gameObject, replacement);
        }

        // This runs even without a prefab, so an uncancelled placeholder is always removed.
        Destroy(gameObject);
    }
}
