/*
 * Sizes and places five box colliders at Start from the tile map's dimensions: an interior box
 * covering the level, and four walls set padding beyond its edges.
 */
using UnityEngine;

public class UniverseBoundingBoxSetup : MonoBehaviour
{

	public GameObject leftBox;
	public GameObject rightBox;
	public GameObject topBox;
	public GameObject bottomBox;
	public GameObject interiorBox;

	public float colliderSize;
	public float padding;

	// Use this for initialization
	void Start()
	{
		CampaignLevelController levelController = GameObject.FindWithTag("CampaignLevel").GetComponent<CampaignLevelController>();
		setup(new Vector2(levelController.tileMap.width, levelController.tileMap.height));
	}

	void setup(Vector2 levelSize)
	{
		// The level spans x from 0 to minus its width and y from 0 to its height, so leftBox ends
		// up on the positive-x side.
		Vector2 realLevelSize = levelSize * LevelTileProperties.TileUnitSize;

		interiorBox.GetComponent<BoxCollider>().size = new Vector3(realLevelSize.x, realLevelSize.y, colliderSize);
		interiorBox.transform.position = new Vector3(-realLevelSize.x / 2, realLevelSize.y / 2, 0);

		// The side walls are longer by twice padding plus twice colliderSize, so they close the
		// corners. With width and height 100, padding 10 and colliderSize 5, the sides span y -15
		// to 115, and the top wall spans y 110 to 115 and x -110 to 10.
		leftBox.GetComponent<BoxCollider>().size = new Vector3(colliderSize, realLevelSize.y + (padding * 2) + (colliderSize * 2), colliderSize);
		leftBox.transform.position = new Vector3(padding + (colliderSize / 2), realLevelSize.y / 2, 0);

		rightBox.GetComponent<BoxCollider>().size = new Vector3(colliderSize, realLevelSize.y + (padding * 2) + (colliderSize * 2), colliderSize);
		rightBox.transform.position = new Vector3(-realLevelSize.x - padding - (colliderSize / 2), realLevelSize.y / 2, 0);

		topBox.GetComponent<BoxCollider>().size = new Vector3(realLevelSize.x + (padding * 2), colliderSize, colliderSize);
		topBox.transform.position = new Vector3(-realLevelSize.x / 2, realLevelSize.y + padding + (colliderSize / 2), 0);

		bottomBox.GetComponent<BoxCollider>().size = new Vector3(realLevelSize.x + (padding * 2), colliderSize, colliderSize);
		bottomBox.transform.position = new Vector3(-realLevelSize.x / 2, -padding - (colliderSize / 2), 0);
	}
}
