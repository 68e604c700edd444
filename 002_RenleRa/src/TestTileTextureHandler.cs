/*
 * Scales the first MeshRenderer found on this object or its children to the tile's size: tileSize
 * (2, 3) gives x = 2 × TileUnitSize, y = 3 × TileUnitSize and z = 1.
 */
using UnityEngine;

public class TestTileTextureHandler : MonoBehaviour
{
	
	void Start ()
	{
		setupTexture();
	}
	
	void Update ()
	{
	
	}
	
	private void setupTexture()
	{
		Vector2 tileSize = GetComponent<LevelTileProperties>().tileSize;
		transform.GetComponentInChildren<MeshRenderer>().transform.localScale = new Vector3(LevelTileProperties.TileUnitSize * tileSize.x, LevelTileProperties.TileUnitSize * tileSize.y, 1f);
	}
}
