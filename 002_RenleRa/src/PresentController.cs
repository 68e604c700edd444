/*
 * A present that, when opened, spawns a crystal or a crowbar. Setup sets the type, the target
 * player and the position; the player setter picks the material and adds or removes
 * Animator9Frame. Start moves the visual under the ship's contents. OpenPresent acts once: it
 * raises PresentWillOpenEvent, disables the collider, plays the open sound and runs a coroutine.
 * That coroutine animates, spawns the item, passes it to the completion handler, raises
 * PresentOpenedEvent, and destroys both objects after 0.5 seconds.
 */
using System;
using UnityEngine;
using System.Collections;

public class PresentController : MonoBehaviour
{
	/// <summary>
	/// Added to the present's position for both crystal and crowbar spawns.
	/// </summary>
	private static readonly Vector3 CrystalSpawnOffset = new Vector3(0f, 0.7f, 0f);

	/// <summary>
	/// Speed given to Animator9Frame when the omni material is shown.
	/// </summary>
	private static readonly float OmniMaterialAnimationSpeed = 0.06f;

    [Serializable]
    public class PresentMaterials
    {
		public Material omniMaterial;
		public Material greenMaterial;
		public Material yellowMaterial;
		public Material blueMaterial;
		public Material redMaterial;
        public Material crowbarMaterial;
    }

    public PresentMaterials presentMaterials;

    public GameObject visualRepresentation;
	public Renderer presentRenderer;

	public GameObject audioBuzz;
	public GameObject audioOpen;

	public event Action<GameObject> PresentWillOpenEvent;

    public enum PresentType
    {
        Crystal,
        Crowbar
    };
    public PresentType presentType { get; private set; }

    /// <summary>
    /// Set once by OpenPresent and never cleared, so later calls do nothing.
    /// </summary>
    public bool isOpened { get; private set; }

    private PlayerNumber _targetPlayerNumber;
	public PlayerNumber targetPlayerNumber
	{
		get { return _targetPlayerNumber; }
		private set
		{
			_targetPlayerNumber = value;

			// Setup materials
			Material material = null;
			// PlayerNone maps to omni, and Player1–4 map to green, yellow, blue and red. Any other
			// value leaves material null.
			if (_targetPlayerNumber == PlayerNumber.PlayerNone)
			{
				material = presentMaterials.omniMaterial;
			}
			else if (_targetPlayerNumber == PlayerNumber.Player1)
			{
				material = presentMaterials.greenMaterial;
			}
			else if (_targetPlayerNumber == PlayerNumber.Player2)
			{
				material = presentMaterials.yellowMaterial;
			}
			else if (_targetPlayerNumber == PlayerNumber.Player3)
			{
				material = presentMaterials.blueMaterial;
			}
			else if (_targetPlayerNumber == PlayerNumber.Player4)
			{
				material = presentMaterials.redMaterial;
			}
			presentRenderer.material = material;
			
			// animate omni material
			if (_targetPlayerNumber == PlayerNumber.PlayerNone)
			{
				// The check keeps repeated PlayerNone assignments from adding a second animator.
				if (presentRenderer.gameObject.GetComponent<Animator9Frame>() == null)
				{
					Animator9Frame animator9Frame = presentRenderer.gameObject.AddComponent<Animator9Frame>();
					animator9Frame.animationSpeed = OmniMaterialAnimationSpeed;
				}
			}
			else
			{
				// Switching to a specific player removes the omni animation, if any, so the static
				// material shows.
				Animator9Frame animator9Frame = presentRenderer.gameObject.GetComponent<Animator9Frame>();
				if (animator9Frame != null)
				{
					Destroy(animator9Frame);
				}
			}
		}
	}

	void Start()
	{
		// move present to targetShip.shipContentsTransform
		ShipController targetShipController = GameObject.FindWithTag("Ship").GetComponent<ShipController>();
		Transform visualRepresentationTransform = visualRepresentation.GetComponent<Transform>();
		// Only the visual is reparented; it then takes the ship contents' rotation with unit
		// scale, while this object stays where it is.
		visualRepresentationTransform.parent = targetShipController.shipContents.transform;
		visualRepresentationTransform.rotation = targetShipController.shipContents.transform.rotation;
		visualRepresentationTransform.localScale = Vector3.one;
	}

	public void OpenPresent(Action<GameObject> completionHandler)
	{
        if (!isOpened)
		{
			// Listeners hear the event before the collider is disabled and isOpened is set.
			if (PresentWillOpenEvent != null)
			{
				PresentWillOpenEvent(gameObject);
			}

			// disable collider so we don't accidentally open it twice
			GetComponent<Collider>().enabled = false;

			audioOpen.GetComponent<AudioSource>().Play();
	
			isOpened = true;
		
			StartCoroutine(handleOpeningPresent(completionHandler));
		}
	}

	private IEnumerator handleOpeningPresent(Action<GameObject> completionHandler)
	{
		// "Opening" is an Animator bool parameter on the visual.
		visualRepresentation.GetComponent<Animator>().SetBool("Opening", true);

		// Open the present, spawn the prefab
		if (presentType == PresentType.Crystal)
		{
			// The crystal type comes from the PowerupDistributor on the object tagged
			// LevelDetails. The prefab comes from PowerupPrefabManager, which returns null for an
			// unmapped type.
			PowerupDistributor powerupDistributor = GameObject.FindWithTag("LevelDetails").GetComponent<PowerupDistributor>();
			CrystalType crystalType = powerupDistributor.GetPowerupType();
			GameObject crystalPrefab = PowerupPrefabManager.SharedInstance.GetCrystalPrefab(crystalType);
			GameObject crystal = Instantiate(crystalPrefab, transform.position + CrystalSpawnOffset, Quaternion.identity) as GameObject;
			crystal.GetComponent<CrystalController>().visual.transform.rotation = visualRepresentation.transform.rotation;
			// Spawned crystals go under the ship's crystals folder; crowbars go under the crowbars
			// folder below.
			crystal.transform.parent = GameObject.FindWithTag("Ship").GetComponent<ShipController>().crystalsFolderTransform;

			// call completion
			completionHandler(crystal);
		}
		else if (presentType == PresentType.Crowbar)
		{
			GameObject crowbarPrefab = PowerupPrefabManager.SharedInstance.crowbarPrefab;
			GameObject crowbar = Instantiate(crowbarPrefab, transform.position + CrystalSpawnOffset, Quaternion.identity) as GameObject;
			crowbar.GetComponent<CrowbarController>().visual.transform.rotation = visualRepresentation.transform.rotation;
			crowbar.transform.parent = GameObject.FindWithTag("Ship").GetComponent<ShipController>().crowbarsFolderTransform;

			// call completion
			completionHandler(crowbar);
		}

		// raise present opened event
		EventManager.SharedInstance.Raise(new PresentOpenedEvent());

		// The wait lets the opening animation play. The visual is destroyed separately because
		// Start moved it out from under this object.
		yield return new WaitForSeconds(0.5f);

		Destroy(visualRepresentation);
		Destroy(gameObject);
	}

	/// <summary>
	/// presentType is set before targetPlayerNumber, so the crowbar block below runs after the
	/// setter. For example, Crowbar with PlayerNone first gets the omni material and an
	/// Animator9Frame; the block then swaps in crowbarMaterial and removes the animator. A null
	/// position places the present at a random ship item location.
	/// </summary>
	public void Setup(PresentType presentType, PlayerNumber playerNumber, Vector3? position)
	{
		this.presentType = presentType;
		targetPlayerNumber = playerNumber;

		// override position
		if (position != null)
		{
			GetComponent<Transform>().position = (Vector3)position;
		}
		else
		{
			ShipController shipController = GameObject.FindWithTag("Ship").GetComponent<ShipController>();
			GetComponent<Transform>().position = shipController.RandomItemLocation();
		}

		if (presentType == PresentType.Crowbar)
		{
			presentRenderer.material = presentMaterials.crowbarMaterial;

            Animator9Frame animator9Frame = presentRenderer.gameObject.GetComponent<Animator9Frame>();
            if (animator9Frame != null)
            {
                Destroy(animator9Frame);
            }
        }
	}

	public void Shake()
	{
		StartCoroutine(handleShakeAnimation());
	}

	/// <summary>
	/// Holds the "Shaking" bool true for 0.5 seconds, then clears it.
	/// </summary>
	private IEnumerator handleShakeAnimation()
	{
		visualRepresentation.GetComponent<Animator>().SetBool("Shaking", true);
		yield return new WaitForSeconds(0.5f);
		visualRepresentation.GetComponent<Animator>().SetBool("Shaking", false);
	}
}
