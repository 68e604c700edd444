using UnityEngine;

/// <summary>
/// A planet's sphere of water: reports its radius, splashes where bullets strike it, and switches
/// the ship's orbit around it on and off.
/// </summary>
public class WaterSphereController : MonoBehaviour, IRadiusProvider, IBulletHitProvider
{
	public GameObject shipOrbit;
	public GameObject bulletSplashPrefab;

	/// <summary>
	/// Assumes uniform scale; only the x scale is used.
	/// </summary>
	public float radius
	{
		get { return GetComponent<SphereCollider>().radius * transform.lossyScale.x; }
	}

	public bool orbitEnabled
	{
		get { return shipOrbit.activeSelf; }
		set { shipOrbit.SetActive(value); }
	}

	public void CreateBulletHit(BulletController bullet, GameObject bulletObject)
	{
		Instantiate(bulletSplashPrefab, bulletObject.transform.position, bulletObject.transform.rotation);
	}
}
