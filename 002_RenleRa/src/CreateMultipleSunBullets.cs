/*
 * Empty marker: a bullet carrying it makes SunController spawn five flare bullets.
 */
using UnityEngine;

public class CreateMultipleSunBullets : MonoBehaviour
{
    public CreateMultipleSunBullets()
    {
    }
}
