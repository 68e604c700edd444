using System.Collections;
using UnityEngine;

/// <summary>
/// Lives on its own object so a dying object's explosions still go off, each after its delay,
/// once the object itself is gone. Removes itself when the last one has appeared.
/// </summary>
public class DeathExplosionHandler : MonoBehaviour
{
	private DeathExplosion[] deathExplosions;
	private Vector3 position;
	private Quaternion rotation;

	public static DeathExplosionHandler Create(DeathExplosion[] deathExplosions, Vector3 position, Quaternion rotation)
	{
		GameObject handlerObject = new GameObject("DeathExplosionHandler");
		DeathExplosionHandler handler = handlerObject.AddComponent<DeathExplosionHandler>();
		handler.deathExplosions = deathExplosions;
		handler.position = position;
		handler.rotation = rotation;
		return handler;
	}

	void Start()
	{
		StartCoroutine(explodeAll());
	}

	private IEnumerator explodeAll()
	{
		int running = deathExplosions.Length;
		foreach (DeathExplosion deathExplosion in deathExplosions)
			StartCoroutine(explode(deathExplosion, delegate { running--; }));

		while (running > 0)
			yield return null;

		Destroy(gameObject);
	}

	private IEnumerator explode(DeathExplosion deathExplosion, System.Action finished)
	{
		if (deathExplosion.delay > 0f)
			yield return new WaitForSeconds(deathExplosion.delay);

		// The location is relative to the dying object, so it turns with it.
		Vector3 explosionPosition = position + rotation * deathExplosion.location;
		Quaternion explosionRotation = deathExplosion.inheritRotation ? rotation : Quaternion.identity;
		foreach (GameObject explosion in deathExplosion.explosions)
			Instantiate(explosion, explosionPosition, explosionRotation);

		finished();
	}
}
