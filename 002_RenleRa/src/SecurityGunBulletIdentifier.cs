/*
 * Empty marker component with no fields or behaviour; only its presence on an object carries
 * meaning.
 */
using UnityEngine;

public class SecurityGunBulletIdentifier : MonoBehaviour
{ }
