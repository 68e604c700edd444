using UnityEngine;

public class ElectroBallPlaceholderReplacement : MonoBehaviour, ICancellablePlaceholder //MonoBehaviour isntead of HoverPlaceHolderReplacement so scale can be whatever the user chooses, look at the balls, use those
{
    public GameObject replacementObject;

    public bool cancelled { get; set; }

	// Use this for initialization
	void Start () 
    {
        // A cancelled placeholder stays in the scene and spawns nothing.
        if (cancelled) { return; }
        Transform transform = GetComponent<Transform>();
        GameObject replacement = Instantiate(replacementObject, transform.position, transform.rotation) as GameObject;
        replacement.GetComponent<Transform>().parent = transform.parent;
        Destroy(gameObject);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Gizmos read the prefab's scales so the designer sees the real pulse range.
        Gizmos.DrawWireSphere(transform.position, replacementObject.GetComponent<ElectroBallController>().maxScale / 2);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, replacementObject.GetComponent<ElectroBallController>().minScale / 2);
    }
}
