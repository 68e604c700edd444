/*
 * Scales the object by initialScale once, then grows each axis by growthSpeed per second; scale 1,
 * initialScale 0.5 and growthSpeed 2 reach 2.5 after one second.
 */
using UnityEngine;

public class HadoukenBulletController : MonoBehaviour {
	public float initialScale;
	public float growthSpeed;

	void Start () {
		transform.localScale = new Vector3(transform.localScale.x * initialScale, transform.localScale.y * initialScale, transform.localScale.z * initialScale);
	}

	void Update () {
		transform.localScale += new Vector3(growthSpeed * Time.deltaTime, growthSpeed * Time.deltaTime, growthSpeed * Time.deltaTime);

	}
}
