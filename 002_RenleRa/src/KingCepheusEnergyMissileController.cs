/*
 * Only holds two audio sources for other code to use, with no behaviour of its own.
 */
using UnityEngine;

public class KingCepheusEnergyMissileController : MonoBehaviour
{
	public AudioSource audioCepheus;
	public AudioSource audioCepheusEyeball;
}
