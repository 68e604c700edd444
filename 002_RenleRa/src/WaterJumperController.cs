/*
 * Manages an enemy made of a chain of segments linked by ChainNode, starting at headTransform.
 * Awake collects the segments once. On each damage event, every segment's damage texture is
 * updated from its own health. On death, explosions spawn at the head.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterJumperController : MonoBehaviour 
{
	public Transform headTransform;

	private GameObject[] segments;
	
	void Awake()
	{
		List<GameObject> segmentsList = new List<GameObject>();
		
		// Follows each node's childTransform until it is null. Every link must carry a ChainNode,
		// or GetComponent returns null and the loop throws.
		for (Transform child = headTransform; child != null; child = child.GetComponent<ChainNode>().childTransform)
		{
			segmentsList.Add(child.gameObject);
		}
		
		segments = segmentsList.ToArray();
	}

	void OnEnable()
	{
		// Handlers are attached in OnEnable and detached in OnDisable, so a disabled object
		// receives no events.
		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
		GetComponent<HealthAndDamageNew>().DeathEvent += deathEventHandler;
	}
	
	void OnDisable()
	{
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
		GetComponent<HealthAndDamageNew>().DeathEvent -= deathEventHandler;
	}
	
	void damageEventHandler(GameObject sender, DamageEventArgs eventArgs)
	{
		// Every segment is refreshed, not only the sender, and each one uses its own health ratio.
		foreach (GameObject segment in segments)
		{
			HealthAndDamageNew healthAndDamageNew = segment.GetComponent<HealthAndDamageNew>();
			Vector2 textureOffset = new Vector2(0, 0);
			
			if (healthAndDamageNew.hasDamageTextures)
			{
				// Below 1/8 of initial health gives (0.5,0.5), below 1/4 gives (0.5,0), below 1/2
				// gives (0,0.5), and anything else gives (0,0). For example, 20 of 100 gives
				// (0.5,0).
				if (healthAndDamageNew.health < healthAndDamageNew.initialHealth * 0.125f)
				{
					textureOffset = new Vector2(0.5f, 0.5f);
				}
				else if (healthAndDamageNew.health < healthAndDamageNew.initialHealth * 0.25f)
				{
					textureOffset = new Vector2(0.5f, 0);
				}
				else if (healthAndDamageNew.health < healthAndDamageNew.initialHealth * 0.5f)
				{
					textureOffset = new Vector2(0, 0.5f);
				}
				
				// Renderer.material gives each segment its own material instance, so the offset
				// does not change other users of the shared asset.
				segment.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", textureOffset);
			}
		}
	}

	void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
	{
		// The explosions come from this object's StandaloneDeathExplosions and are placed at the
		// head's current position.
		DeathExplosionHandler.Create(GetComponent<StandaloneDeathExplosions>().deathExplosions, headTransform.position, Quaternion.identity);
	}
}
