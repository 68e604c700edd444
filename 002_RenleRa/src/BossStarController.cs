/*
 * Creates one star graphic per configured Star and then, every frame, moves each graphic to its
 * parent object's position at a fixed depth. If a weight object is set, the graphic is pulled part
 * of the way toward it. Start must fill in starGraphic before Update reads it, and Unity runs
 * Start before the first Update.
 */
using UnityEngine;

public class BossStarController : MonoBehaviour
{
	[System.Serializable]
	public class Star
	{
		public GameObject parentObject;
		public float zOffset;
		
		public GameObject optionalWeightObject;
		public float optionalWeightAmount;
		
		public GameObject starGraphic { get; set; }
	}

	public GameObject starPrefab;
	public Star[] stars;
	
	void Start()
	{
		foreach (Star star in stars)
		{
			GameObject starGraphic = Instantiate(starPrefab, star.parentObject.transform.position + new Vector3(0, 0, star.zOffset), Quaternion.identity) as GameObject;
			// The graphics are children of this controller, so they are destroyed along with it.
			starGraphic.transform.parent = transform;
			
			star.starGraphic = starGraphic;
		}
	}
	
	void Update()
	{
		for (int j = 0; j < stars.Length; j++)
		{
			Star star = stars[j];
			
			Vector3 starPosition = star.parentObject.transform.position;
			
			if (star.optionalWeightObject)
			{
				// Vector3.Lerp clamps the amount to 0..1: 0 keeps the parent's position, 1 uses
				// the weight object's position, and 0.5 puts the star halfway between them.
				starPosition = Vector3.Lerp(star.parentObject.transform.position, star.optionalWeightObject.transform.position, star.optionalWeightAmount);
			}
			
			// Here zOffset replaces z outright, whereas Start added it to the parent's z.
			starPosition.z = star.zOffset;
			
			star.starGraphic.transform.position = starPosition;
		}
	}
}
