/*
 * A door that follows the tile's buttons of listeningColor. Start first runs the base registration
 * with the TileButtonHandler. It then paints both door meshes and both map meshes with that
 * colour's materials; a None colour leaves them unchanged. The handler ignores other colours,
 * opens on Triggered and closes on NotTriggered.
 */
using UnityEngine;

public class DoorTileButtonListener : TileButtonListener
{
	public Material redMaterial;
	public Material greenMaterial;
	public Material blueMaterial;

	public Material redMapMaterial;
	public Material greenMapMaterial;
	public Material blueMapMaterial;

	public GameObject geo1;
	public GameObject geo2;
	public GameObject mapGeo1;
	public GameObject mapGeo2;

	private DoorController doorController;

	private void Awake()
	{
		doorController = GetComponent<DoorController>();
	}

	protected override void Start()
	{
		// Without this call the subscription in TileButtonListener.Start never happens, and the
		// door ignores every button.
		base.Start();

		if (listeningColor == ButtonColor.Red)
		{
			geo1.GetComponent<Renderer>().material = redMaterial;
			geo2.GetComponent<Renderer>().material = redMaterial;
			mapGeo1.GetComponent<Renderer>().material = redMapMaterial;
			mapGeo2.GetComponent<Renderer>().material = redMapMaterial;
		}
		else if (listeningColor == ButtonColor.Blue)
		{
			geo1.GetComponent<Renderer>().material = blueMaterial;
			geo2.GetComponent<Renderer>().material = blueMaterial;
			mapGeo1.GetComponent<Renderer>().material = blueMapMaterial;
			mapGeo2.GetComponent<Renderer>().material = blueMapMaterial;
		}
		else if (listeningColor == ButtonColor.Green)
		{
			geo1.GetComponent<Renderer>().material = greenMaterial;
			geo2.GetComponent<Renderer>().material = greenMaterial;
			mapGeo1.GetComponent<Renderer>().material = greenMapMaterial;
			mapGeo2.GetComponent<Renderer>().material = greenMapMaterial;
		}
	}

	protected override void ButtonStateChangedEventHandler(ButtonColor buttonColor, ButtonState newState)
	{
		base.ButtonStateChangedEventHandler(buttonColor, newState);
		if (buttonColor == listeningColor)
		{
			if (newState == ButtonState.Triggered)
			{
				doorController.Open(true);
			}
			else if (newState == ButtonState.NotTriggered)
			{
				doorController.Close(true);
			}
		}
	}
}
