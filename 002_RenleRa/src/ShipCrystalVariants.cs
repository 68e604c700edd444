/*
 * Switches the ship's look to a crystal variant. SetAsVariant takes the first data entry with the
 * requested CrystalType, swaps in its non-null textures and map-station material, and copies its
 * colours into ShipController, which applies them to materials only in its Start. ShipController's
 * level-load handler reads variantType to force that powerup onto stations.
 */
using UnityEngine;
using System;

public class ShipCrystalVariants : MonoBehaviour {
    
	public Texture damageTexture;
    public ShipCrystalVariantData[] crystalVariantData;
    
	public Renderer shipPlaneRenderer;
	public Renderer shipRearRenderer;
	
	public Renderer mapStationRenderer;
	
	[Serializable]
    public class ShipCrystalVariantData {
		public CrystalType crystalType;
        public Texture shipTexture;
        public Texture rearTexture;
		public Material mapStationMaterial;
		
		public Color mainColor;
		public Color cracksColor;
	}
	
	public CrystalType variantType {
        get;
        private set;
    }
	
	public void SetAsVariant(CrystalType crystalType) {
        ShipCrystalVariantData crystalVariant = null;
        for (var i = 0; i < crystalVariantData.Length; i++) {
            if (crystalVariantData[i].crystalType == crystalType) {
                crystalVariant = crystalVariantData[i];
                break;
            }
        }
        // An unknown type changes nothing, not even variantType.
        if (crystalVariant == null)
			return;

        variantType = crystalType;
		
		// The shared damage texture is applied for any matched variant.
		if (damageTexture != null)
			shipPlaneRenderer.material.SetTexture("_DamageTex", damageTexture);
		if (crystalVariant.shipTexture != null)
			shipPlaneRenderer.material.SetTexture("_ShipTex", crystalVariant.shipTexture);
		if (crystalVariant.rearTexture != null)
			shipRearRenderer.material.SetTexture("_MainTex", crystalVariant.rearTexture);
		if (crystalVariant.mapStationMaterial != null)
			mapStationRenderer.material = crystalVariant.mapStationMaterial;
		
		ShipController shipController = GetComponent<ShipController>();
		shipController.mainColor = crystalVariant.mainColor;
		shipController.cracksColor = crystalVariant.cracksColor;
    }
}
