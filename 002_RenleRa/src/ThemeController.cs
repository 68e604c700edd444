/*
 * Holds a level theme's inspector settings and applies them at runtime. Awake tints the five
 * background and five foreground boulder materials of both the main and alternate sets with their
 * theme colours. Start adds a reverb zone, sized to the level, for underground and underwater
 * themes. Each LevelWillStartEvent spawns the space background at the ship and shows or hides the
 * underwater vignette. The listener is added in OnEnable and removed in OnDisable, so a disabled
 * controller ignores level starts.
 */
using UnityEngine;
using System;

/// <summary>
/// Per-prop rendering settings; scaleFactor defaults to 1, so an entry left unedited keeps its
/// size.
/// </summary>
[Serializable]
public class PropProperties
{
	public Material material;
	public Material destroyedMaterial;
	public bool sway = false;
	public bool bottomRowNeverSways = false;
	public float yOffset;
	public float scaleFactor = 1.0f;
}

/// <summary>
/// In Awake, the five background boulder materials get bgTerrainColor and the five foreground ones
/// get terrainColor.
/// </summary>
[Serializable]
public class TerrainMaterials
{
	public Material bgBoulderBlobbyMaterial;
	public Material bgBoulderCapsuleMaterial;
	public Material bgBoulderLargeMaterial;
	public Material bgBoulderRoundMaterial;
	public Material bgBoulderRectangularMaterial;
	
	public Material boulderBlobbyMaterial;
	public Material boulderCapsuleMaterial;
	public Material boulderLargeMaterial;
	public Material boulderRoundMaterial;
	public Material boulderRectangularMaterial;
}

[Serializable]
public class TerrainColors
{
	/// <summary>
	/// These defaults apply when the inspector leaves the colours untouched.
	/// </summary>
	public Color terrainColor = new Color(0.48f, 0.28f, 0.03f, 1.0f);
	public Color bgTerrainColor = new Color(0.13f, 0.11f, 0.08f, 1.0f);
}

public class ThemeController : MonoBehaviour 
{
	public GameObject spaceBackground;
	public TerrainMaterials terrainMaterials;
	public TerrainColors terrainColors;
	public ThemeType themeType;
	public Material[] planetMaterials;
	public Material[] planetoidMaterials;
	public PropProperties terrainPropProperties;
	public PropProperties cavePropProperties;
	public PropProperties planetBuildingPropProperties;
	public PropProperties planetFoliagePropProperties;
	
	public Material friendMaterial;
	public Material friendIconMaterial;
	
	public GameObject reverbZonePrefab;
	
	/// <summary>
	/// The alternate set is tinted in Awake from altTerrainColors, in the same way as the main set.
	/// </summary>
	public TerrainMaterials altTerrainMaterials;
	public TerrainColors altTerrainColors;
	public PropProperties altTerrainPropProperties;
	public PropProperties altCavePropProperties;
	
	public GameObject campaignCompleteSpaceBG;

	private void OnEnable()
	{
		EventManager.SharedInstance.AddListener<LevelWillStartEvent>(levelWillStartEventHandler);
	}
	
	private void OnDisable()
	{
		EventManager.SharedInstance.RemoveListener<LevelWillStartEvent>(levelWillStartEventHandler);
	}
	
	/// <summary>
	/// Tinting changes the Material objects themselves, so every renderer sharing one of them shows
	/// the new colour. Empty slots are skipped inside applyMaterialColor.
	/// </summary>
	private void Awake()
	{
		Material[] bgTerrainMaterials = new Material[]
		{
			terrainMaterials.bgBoulderBlobbyMaterial,
			terrainMaterials.bgBoulderCapsuleMaterial,
			terrainMaterials.bgBoulderLargeMaterial,
			terrainMaterials.bgBoulderRoundMaterial,
			terrainMaterials.bgBoulderRectangularMaterial
		};
		
		Material[] terrainMaterialList = new Material[]
		{
			terrainMaterials.boulderBlobbyMaterial,
			terrainMaterials.boulderCapsuleMaterial,
			terrainMaterials.boulderLargeMaterial,
			terrainMaterials.boulderRoundMaterial,
			terrainMaterials.boulderRectangularMaterial
		};
		
		Material[] bgAltTerrainMaterials = new Material[]
		{
			altTerrainMaterials.bgBoulderBlobbyMaterial,
			altTerrainMaterials.bgBoulderCapsuleMaterial,
			altTerrainMaterials.bgBoulderLargeMaterial,
			altTerrainMaterials.bgBoulderRoundMaterial,
			altTerrainMaterials.bgBoulderRectangularMaterial
		};
		
		Material[] altTerrainMaterialList = new Material[]
		{
			altTerrainMaterials.boulderBlobbyMaterial,
			altTerrainMaterials.boulderCapsuleMaterial,
			altTerrainMaterials.boulderLargeMaterial,
			altTerrainMaterials.boulderRoundMaterial,
			altTerrainMaterials.boulderRectangularMaterial
		};
		
		foreach (Material material in bgTerrainMaterials)
		{
			applyMaterialColor(material, terrainColors.bgTerrainColor);
		}
		
		foreach (Material material in terrainMaterialList)
		{
			applyMaterialColor(material, terrainColors.terrainColor);
		}
		
		foreach (Material material in bgAltTerrainMaterials)
		{
			applyMaterialColor(material, altTerrainColors.bgTerrainColor);
		}
		
		foreach (Material material in altTerrainMaterialList)
		{
			applyMaterialColor(material, altTerrainColors.terrainColor);
		}
	}
	
	private void Start()
	{
		// if underground.. add reverb zones..
		if (themeType == ThemeType.Underground || themeType == ThemeType.Underwater) {
			if (reverbZonePrefab != null) {
				
				LevelLayout layout = GetComponent<LevelLayout>();
				// The level extends from the origin toward negative x and positive y, so its
				// centre lies at minus half the width and plus half the height.
				Vector3 position = new Vector3(-layout.levelSize.x * LevelTileProperties.TileUnitSize * 0.5f,
					layout.levelSize.y * LevelTileProperties.TileUnitSize * 0.5f, 0.0f);
				
				GameObject reverbZoneGameObject = Instantiate(reverbZonePrefab, position, Quaternion.identity) as GameObject;
				AudioReverbZone reverbZone = reverbZoneGameObject.GetComponent<AudioReverbZone>();
				if (reverbZone != null) {
					// The max distance is the level width in world units and the min distance is
					// 90% of it; for a level 100 units wide, that gives 90 and 100.
					reverbZone.maxDistance = layout.levelSize.x * LevelTileProperties.TileUnitSize;
					reverbZone.minDistance = layout.levelSize.x * LevelTileProperties.TileUnitSize * 0.9f;
				}
			}
		}
	}
	
	private void applyMaterialColor(Material material, Color color)
	{
		if (material != null) {
			// The alpha-blended particle shader exposes its tint as _TintColor; every other shader
			// gets _Color.
			if (material.shader.name == "Particles/Alpha Blended") {
				material.SetColor("_TintColor", color);
			} else {
				material.SetColor("_Color", color);
			}
		}
	}
	
	private void levelWillStartEventHandler(LevelWillStartEvent e)
	{
		// add background after end of frame...
		StartCoroutine(CoroutineUtilities.WaitForEndOfFrame(delegate() {
			if (spaceBackground != null) {
				Instantiate(spaceBackground, GameObject.FindWithTag("Ship").transform.position, Quaternion.identity);
			}
			
			// The vignette is set explicitly either way, so the underwater state of an earlier
			// level does not carry over.
			if (themeType == ThemeType.Underwater) {
				SceneSingleton<ScreenEffects>.SharedSceneInstance.ShowUnderwaterVignette();
			} else {
				SceneSingleton<ScreenEffects>.SharedSceneInstance.HideUnderwaterVignette();
			}
		}));
	}
}
