/*
 * Holds one prefab reference that other scripts instantiate on demand.
 */
using UnityEngine;

public class PrefabContainer : MonoBehaviour
{
	public GameObject prefab;
}
