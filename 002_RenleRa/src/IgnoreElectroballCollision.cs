/*
 * Empty component with no fields, methods or behavior of its own.
 */
using UnityEngine;

public class IgnoreElectroballCollision : MonoBehaviour {
}
