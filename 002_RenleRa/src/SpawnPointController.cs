/*
 * Marks a spawn point in the editor with an X two units out each way, drawn as two diagonal gizmo
 * lines in color. The previous gizmo color is restored afterwards.
 */
using UnityEngine;

public class SpawnPointController : MonoBehaviour {

    public Color color = new Color(0.7f, 0.7f, 0.7f);

	void OnDrawGizmos () {
	    float crossSize = 2f;
	    Color previousColor = Gizmos.color;
	    Gizmos.color = color;
	    Gizmos.DrawLine(transform.position - new Vector3(-crossSize, -crossSize, 0), transform.position - new Vector3(crossSize, crossSize, 0));
	    Gizmos.DrawLine(transform.position - new Vector3(-crossSize, crossSize, 0), transform.position - new Vector3(crossSize, -crossSize, 0));
        Gizmos.color = previousColor;
	}
}
