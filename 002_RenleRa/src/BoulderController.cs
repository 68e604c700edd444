/*
 * Dresses a placed boulder in the current level theme and can scatter props around it. Awake
 * nudges the boulder plane a little along z. Start finds the theme, removes background boulders in
 * NoCaves themes, picks the material for boulderType from either the main or the alternate terrain
 * set, and can then call spawnProps. spawnProps makes repeated random passes over the spawn-point
 * children until its count is used up, and each hit calls spawnProp to place a cluster of one to
 * three props. BoulderPlaceholderController sets shouldSpawnProps and useAltTerrainProperties
 * right after instantiating the boulder, which is before Start reads them.
 */
using UnityEngine;

public class BoulderController : MonoBehaviour
{
	public BoulderType boulderType;
	public GameObject boulderPlane;
	public Transform propSpawnPointsParent;
	public GameObject propPrefab;
	
	/// <summary>
	/// Base prop scale. Edge props get 2.3*0.6=1.38 to 2.3*0.7=1.61, and middle props get 1.61 to
	/// 2.99, before the theme's scaleFactor is applied.
	/// </summary>
	private static readonly float PropSize = 2.3f;
	/// <summary>
	/// Props sit 4 units along negative z from their spawn point.
	/// </summary>
	private static readonly float PropZDepth = -4f;
	
	private static readonly float EdgeTreeMinSizeMultiplier = 0.6f;
	private static readonly float EdgeTreeMaxSizeMultiplier = 0.7f;
	private static readonly float NormalTreeMinSizeMultiplier = 0.7f;
	private static readonly float NormalTreeMaxSizeMultiplier = 1.3f;

	/// <summary>
	/// Random.Range with ints excludes the maximum, so a boulder gets 6 to 11 prop picks.
	/// </summary>
	private static readonly int MinNumberOfProps = 6;
	private static readonly int MaxNumberOfProps = 12;
	
	private Transform selfTransform;
	
	private void Awake()
	{
		selfTransform = GetComponent<Transform> ();

		//if there's an assigned boulder plane, let's randomly move it slightly to offset the shadows a bit
		if (boulderPlane != null) 
		{
			// The random shift is between -0.1 and 0.1 world units.
			boulderPlane.GetComponent<Transform> ().position += Vector3.forward * Random.Range (-0.1f, 0.1f);

			// NonColliderCapsule planes move one extra unit along negative z, on top of the random
			// shift.
			if(boulderType == BoulderType.NonColliderCapsule)
			{
				boulderPlane.GetComponent<Transform>().position += Vector3.forward * -1;
			}
		}
	}

	private void Start()
	{
		ThemeController theme = null;
		GameObject themeAssigner = GameObject.FindWithTag("LevelDetails");
		
		if (themeAssigner != null)
		{
			theme = themeAssigner.GetComponent<ThemeController>();
		}

		// A HubLevel theme overrides a LevelDetails theme because it is assigned second.
		GameObject hubLevelAssigner = GameObject.FindWithTag("HubLevel");
		if(hubLevelAssigner != null)
		{
			theme = hubLevelAssigner.GetComponent<ThemeController>();
		}

		// Without a theme the boulder keeps its prefab material and gets no props.
		if(theme != null)
		{
			TerrainMaterials currentMaterials;
			PropProperties terrainPropProperties;
			PropProperties cavePropProperties;
			
			// The alternate set is used only if its blobby background material is filled in.
			// Otherwise the main set is used even when alternates were requested.
			if(useAltTerrainProperties && theme.altTerrainMaterials.bgBoulderBlobbyMaterial != null)
			{
				currentMaterials = theme.altTerrainMaterials;
				terrainPropProperties = theme.altTerrainPropProperties;
				cavePropProperties = theme.altCavePropProperties;
			}
			else
			{
				currentMaterials = theme.terrainMaterials;
				terrainPropProperties = theme.terrainPropProperties;
				cavePropProperties = theme.cavePropProperties;
			}

			// Background boulders are removed in NoCaves themes. The return skips the material and
			// prop steps for the destroyed object.
			if(theme.themeType == ThemeType.NoCaves
			   && (boulderType == BoulderType.BGBlobby
			   || boulderType == BoulderType.BGCapsule
			   || boulderType == BoulderType.BGLarge
			   || boulderType == BoulderType.BGRound
			   || boulderType == BoulderType.BGRectangular))
			{
				Destroy(gameObject);
				return;
			}
			
			// With no separate plane assigned, this object's own Renderer takes the material.
			if(boulderPlane == null)
			{
				boulderPlane = this.gameObject;
			}
			
			// Each type maps to one material, and Capsule shares its material with
			// NonColliderCapsule. A type not listed keeps its current material.
			if (boulderType == BoulderType.BGBlobby) 
			{
				boulderPlane.GetComponent<Renderer>().sharedMaterial = currentMaterials.bgBoulderBlobbyMaterial;
			}
			else if (boulderType == BoulderType.BGCapsule) 
			{
				boulderPlane.GetComponent<Renderer>().sharedMaterial = currentMaterials.bgBoulderCapsuleMaterial;
			}
			else if (boulderType == BoulderType.BGLarge) 
			{
				boulderPlane.GetComponent<Renderer>().sharedMaterial = currentMaterials.bgBoulderLargeMaterial;
			}
			else if (boulderType == BoulderType.BGRound) 
			{
				boulderPlane.GetComponent<Renderer>().sharedMaterial = currentMaterials.bgBoulderRoundMaterial;
			}
			else if (boulderType == BoulderType.BGRectangular) 
			{
				boulderPlane.GetComponent<Renderer>().sharedMaterial = currentMaterials.bgBoulderRectangularMaterial;
			}
			else if (boulderType == BoulderType.Blobby) 
			{
				boulderPlane.GetComponent<Renderer>().sharedMaterial = currentMaterials.boulderBlobbyMaterial;
			}
			else if (boulderType == BoulderType.Capsule || boulderType == BoulderType.NonColliderCapsule) 
			{
				boulderPlane.GetComponent<Renderer>().sharedMaterial = currentMaterials.boulderCapsuleMaterial;
			}
			else if (boulderType == BoulderType.Large)
			{
				boulderPlane.GetComponent<Renderer>().sharedMaterial = currentMaterials.boulderLargeMaterial;
			}
			else if (boulderType == BoulderType.Round)
			{
				boulderPlane.GetComponent<Renderer>().sharedMaterial = currentMaterials.boulderRoundMaterial;
			}
			else if (boulderType == BoulderType.Rectangular)
			{
				boulderPlane.GetComponent<Renderer>().sharedMaterial = currentMaterials.boulderRectangularMaterial;
			}

			// Both prop materials must exist, even though each prop later uses only one of the two
			// sets.
			if(shouldSpawnProps && propSpawnPointsParent != null && propPrefab != null
			   && terrainPropProperties.material != null && cavePropProperties.material != null)
			{
				spawnProps(Random.Range(MinNumberOfProps, MaxNumberOfProps), terrainPropProperties, cavePropProperties, theme);
			}
		}
	}
	
	private void spawnProps(int numberOfProps, PropProperties terrainPropProperties, PropProperties cavePropProperties, ThemeController theme)
	{
		// The cave area is searched on the parent first and then on the grandparent. If neither
		// has one, the value stays null.
		CavePropSpawnArea cavePropSpawnArea = null;

		if (selfTransform.parent != null
		    && selfTransform.parent.GetComponent<CavePropSpawnArea> () != null) 
		{
			cavePropSpawnArea = selfTransform.parent.GetComponent<CavePropSpawnArea> ();
		} 
		else if (selfTransform.parent != null
		    && selfTransform.parent.parent != null
		    && selfTransform.parent.parent.GetComponent<CavePropSpawnArea> () != null) 
		{
			cavePropSpawnArea = selfTransform.parent.parent.GetComponent<CavePropSpawnArea> ();
		}

		// i counts picks, not placed props. Each spawn point is picked with a 35% chance per pass,
		// and passes repeat until numberOfProps picks are made. A pick blocked by terrain still
		// uses up one from the count.
		for (int i = 0; i < numberOfProps;) 
		{
			foreach (Transform spawnPointTransform in propSpawnPointsParent)
			{
				if(Random.Range(0f, 1f) < 0.35f)
				{
					// The probe point lies 2 units farther out, along the line from the boulder
					// centre through the spawn point.
					Vector3 spawnPosition = spawnPointTransform.position + (spawnPointTransform.position - selfTransform.position).normalized * 2;
					
					// If a 1-unit sphere at the probe touches the Terrain layer, no props are
					// placed for this pick.
					if(!Physics.CheckSphere(spawnPosition, 1f, 1 << LayerMask.NameToLayer("Terrain")))
					{
						spawnProp(spawnPointTransform, terrainPropProperties, cavePropProperties, cavePropSpawnArea, theme);
					}

					i++;
					
					if(i >= numberOfProps)
					{
						break;
					}
				}
			}
		}
	}

	private void spawnProp(Transform spawnPointTransform, PropProperties terrainPropProperties, PropProperties cavePropProperties, CavePropSpawnArea cavePropSpawnArea, ThemeController theme)
	{
		// The int range excludes 4, so a cluster has 1 to 3 props.
		int numberOfTrees = Random.Range (1, 4);
		
		for (int j = 0; j < numberOfTrees; j++) 
		{
			// Vector3.Angle is unsigned (0 to 180). Mirroring it for points right of the boulder
			// gives a z rotation that turns the prop's up axis outward. For example, a point
			// straight right gives 90, which becomes 270, and that turns up toward +x.
			float angle = Vector3.Angle (Vector3.up, spawnPointTransform.position - selfTransform.position);
			
			if (spawnPointTransform.position.x > selfTransform.position.x) 
			{
				angle = 360 - angle;
			}
			
			// Each prop in the cluster leans up to 25 degrees either way.
			angle += Random.Range(-25f, 25f);
			
			GameObject propObject = Instantiate (propPrefab, spawnPointTransform.position + Vector3.forward * PropZDepth, Quaternion.Euler(0, 0, angle)) as GameObject;
			
			PropController prop = propObject.GetComponent<PropController> ();
			
			// Underground and Underwater themes always use cave props, and NoCaves always uses
			// terrain props. Other themes use cave props only inside the cave area's sphere. The
			// check compares squared distances, so no square root is needed, and the prop's z
			// depth counts toward the distance.
			if(theme.themeType == ThemeType.Underground || theme.themeType == ThemeType.Underwater) 
			{
				prop.ApplyPropProperties(cavePropProperties);
			}
			else if(theme.themeType == ThemeType.NoCaves)
			{
				prop.ApplyPropProperties(terrainPropProperties);
			}
			else if(cavePropSpawnArea != null)
			{
				Vector3 rotatedOffset = cavePropSpawnArea.GetComponent<Transform>().rotation * cavePropSpawnArea.offset;
				
				if(Vector3.SqrMagnitude(propObject.transform.position - (cavePropSpawnArea.GetComponent<Transform>().position + rotatedOffset)) < cavePropSpawnArea.radius * cavePropSpawnArea.radius) 
				{
					prop.ApplyPropProperties(cavePropProperties);
				}
				else
				{
					prop.ApplyPropProperties(terrainPropProperties);
				}
			}
			else
			{
				prop.ApplyPropProperties(terrainPropProperties);
			}
			
			float scale;
			
			// The first and last props in a cluster are the small edge size, so a single prop or a
			// pair is all edge-sized. Only the middle prop of three gets the wider range.
			if (j == 0 || j == numberOfTrees - 1)
			{
				scale = Random.Range (PropSize * EdgeTreeMinSizeMultiplier, PropSize * EdgeTreeMaxSizeMultiplier);
			}
			else
			{
				scale = Random.Range (PropSize * NormalTreeMinSizeMultiplier, PropSize * NormalTreeMaxSizeMultiplier);
			}
			
			// Whenever a cave spawn area was found, the scale factor comes from the cave
			// properties.
			if (cavePropSpawnArea) 
			{
				scale *= cavePropProperties.scaleFactor;
			}
			else
			{
				scale *= terrainPropProperties.scaleFactor;
			}
			
			propObject.transform.localScale = new Vector3 (scale, scale, scale);
			
			// About half the props are mirrored horizontally by negating the plane's x scale.
			if (MathUtilities.RandomBool())
			{
				Transform planeTransform = prop.plane.GetComponent<Transform>();
				Vector3 scaleVector = planeTransform.localScale;
				scaleVector.x *= -1;
				planeTransform.localScale = scaleVector;
			}
			
			// Parenting the props to the boulder means they are removed along with it.
			propObject.transform.parent = selfTransform;
			
			// Rotating the spawn point 2 to 10 degrees about z, around the boulder plane, steps
			// the next prop in the cluster around the rim. The rotation stays on the spawn point,
			// so later picks of that point start from where it was moved.
			float rotationAmount = Random.Range (2f, 10f);
			spawnPointTransform.RotateAround(boulderPlane.transform.position, Vector3.forward, rotationAmount);
		}
	}

	private bool _shouldSpawnProps = true;
	public bool shouldSpawnProps 
	{
		get 
		{
			return _shouldSpawnProps;
		}
		set 
		{
			_shouldSpawnProps = value;
		}
	}
	
	public bool useAltTerrainProperties {
		get;
		set;
	}
}
