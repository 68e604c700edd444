/*
 * Empty marker: SunController ignores any bullet carrying it.
 */
using UnityEngine;

public class DontCreateSunBullet : MonoBehaviour
{
    public DontCreateSunBullet()
    {
    }
}
