using UnityEngine;
using System;

public class TerrainFinder : MonoBehaviour {

	/// <summary>
	/// Subclasses must override; the completion handler receives the terrain that was found.
	/// </summary>
	public virtual void SearchForTerrain(Action<GameObject> completionHandler) {
		throw new NotImplementedException("Must be overridden in subclass");
	}

	public enum TerrainType {
		Normal,
		Water
	}

	public class LayerUtility {
		private static int _DefaultTerrainLayerMask = -1; // This is being cached for performance
		public static int DefaultTerrainLayerMask {
			get {
				// -1 marks "not yet computed"; the mask is calculated once and then reused.
				if (_DefaultTerrainLayerMask == -1) { // This rough implementation will save bad performance in the case where layer is not found
					_DefaultTerrainLayerMask = 1 << LayerMask.NameToLayer("Terrain");
				}
				
				return _DefaultTerrainLayerMask;
			}
		}

		private static int _WaterTerrainLayerMask = -1; // This is being cached for performance
		public static int WaterTerrainLayerMask {
			get {
				if (_WaterTerrainLayerMask == -1) {
					_WaterTerrainLayerMask = 1 << LayerMask.NameToLayer("WaterTerrain");
				}

				return _WaterTerrainLayerMask;
			}
		}

		public static int LayerMaskForTerrainType(TerrainType terrainType) {
			if (terrainType == TerrainType.Normal) {
				return DefaultTerrainLayerMask;
			}
			else if (terrainType == TerrainType.Water) {
				return WaterTerrainLayerMask;
			}
			else {
				// Only reached through a value outside the defined enum members.
				throw new ArgumentException("Invalid argument");
			}
		}
	}
}
