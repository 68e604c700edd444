/*
 * A switch that players hit: when its HealthAndDamageNew reports damage from a Bullet, Shield,
 * ShipHitSphere or ShieldExtender, it moves to Triggered. Every state change goes through
 * SetButtonState. That method swaps the texture offset, resizes the box collider, toggles the
 * flash object and plays the down or up sound. It can also raise ButtonStateChangedEvent, and it
 * restarts triggeredTimer so that a triggered button can revert by itself. Awake must run before
 * Start: it caches the collider's untriggered size, and Start's setup then applies the colour
 * material and startState silently.
 */
using UnityEngine;

[RequireComponent(typeof(HealthAndDamageNew))]
public class ButtonController : MonoBehaviour
{
	public ButtonColor buttonColor;

	public CoroutineTimer triggeredTimer;

	public ButtonState startState;

	public GameObject buttonPlane;
	public GameObject buttonFlash;
	public Material redMaterial;
	public Material greenMaterial;
	public Material blueMaterial;

	public GameObject buttonSpawnerPrefab;

	public AudioSource audioDown;
	public AudioSource audioUp;

	public delegate void ButtonStateChangedEventHandler(GameObject button, ButtonState newState, ButtonState previousState);
	public event ButtonStateChangedEventHandler ButtonStateChangedEvent;

	private bool _buttonActive;
	private ButtonState _buttonState;

	private bool hasBeenSetup;

	private BoxCollider boxCollider;
	/// <summary>
	/// Read from the prefab's collider in Awake so that NotTriggered can restore it after the
	/// enlarged triggered size.
	/// </summary>
	private Vector3 colliderSizeNotTriggered;
	/// <summary>
	/// Size used for the collider while Triggered; NotTriggered puts back colliderSizeNotTriggered.
	/// </summary>
	private static readonly Vector3 ColliderSizeTriggered = new Vector3(6f, 4f, 1f);

	private Animation planeAnimation;

	private void Awake()
	{
		boxCollider = GetComponent<BoxCollider>();
		colliderSizeNotTriggered = boxCollider.size;
	}

	private void Start()
	{
		setup();
	}

	private void OnEnable()
	{
		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
	}

	private void OnDisable()
	{
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
	}

	private void setup()
	{
		Material buttonColorMaterial = null;

		if (buttonColor == ButtonColor.Red)
		{
			buttonColorMaterial = redMaterial;
		}
		else if (buttonColor == ButtonColor.Green)
		{
			buttonColorMaterial = greenMaterial;
		}
		else if (buttonColor == ButtonColor.Blue)
		{
			buttonColorMaterial = blueMaterial;
		}
		buttonPlane.GetComponent<Renderer>().material = buttonColorMaterial;

		planeAnimation = buttonPlane.GetComponent<Animation>();

		// hasBeenSetup is still false here, so this first call applies startState even if it
		// equals the current field value, and it plays no audio, raises no event and starts no
		// timer.
		SetButtonState(startState, false);

	}

	private void setTextureTriggered()
	{
		buttonPlane.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", Vector2.one * 0.5f);
	}

	private void setTextureNotTriggered()
	{
		buttonPlane.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0f, 0.5f));
	}

	private void damageEventHandler(GameObject sender, DamageEventArgs eventArgs)
	{
		// Only sources with one of these tags press the button; damage from anything else leaves
		// the state unchanged.
		if (eventArgs.other.CompareTags("Bullet", "Shield", "ShipHitSphere", "ShieldExtender"))
		{
			SetButtonState(ButtonState.Triggered, true);
		}
	}

	public bool buttonActive
	{
		get
		{
			return _buttonActive;
		}
		// Setting this shows the triggered texture whatever the value, and it changes neither
		// _buttonState, the collider nor the timer.
		set
		{
			_buttonActive = value;
			setTextureTriggered();
		}
		
	}

	public ButtonState buttonState
	{
		get { return _buttonState; }
	}

	public void SetButtonState(ButtonState newState, bool triggerEvent)
	{
		// Before setup any state is applied in full; after setup, a call with the current state
		// skips this branch and can only reach the timer-reset branch below.
		if ( !hasBeenSetup || _buttonState != newState )
		{
			ButtonState previousState = buttonState;
			_buttonState = newState;

			if (_buttonState == ButtonState.Triggered)
			{
				setTextureTriggered();
				boxCollider.size = ColliderSizeTriggered;
				buttonFlash.SetActive(false);

				if ( hasBeenSetup )
				{
					audioDown.Play();
				}
			}
			else
			{
				setTextureNotTriggered();
				boxCollider.size = colliderSizeNotTriggered;
				buttonFlash.SetActive(true);
		
				if ( hasBeenSetup )
				{
					audioUp.Play();
				}
			}
			planeAnimation.Play();
	
			// Callers that sync groups of buttons pass false, so a pushed change does not echo
			// back as a new event and re-enter their handlers.
			if ( triggerEvent && ButtonStateChangedEvent != null)
			{
				ButtonStateChangedEvent(gameObject, buttonState, previousState);
			}

			// Stopping first keeps at most one revert pending; for example, a manual reset to
			// NotTriggered cancels a countdown that was already running.
			if ( triggeredTimer.Running )
			{
				triggeredTimer.Stop();
			}

			// With a TimerDuration of 0 or less the button stays Triggered until something else
			// resets it.
			if ( hasBeenSetup && _buttonState == ButtonState.Triggered && triggeredTimer.TimerDuration > 0f )
			{
				triggeredTimer.Start(gameObject, () =>
				{
					SetButtonState(ButtonState.NotTriggered, true);
				});
			}

			// Triggered buttons are flagged so that turret AI and homing bullets skip them.
			GetComponent<AIIgnore>().turretShouldIgnore = (_buttonState == ButtonState.Triggered);

			hasBeenSetup = true;
		}
		else if (newState == ButtonState.Triggered && _buttonState == ButtonState.Triggered && resetTimerIfHitWhileTriggered)
		{
			// Reached only when a Triggered button is hit again while
			// resetTimerIfHitWhileTriggered is set; the countdown starts over, which extends the
			// time the button stays triggered.
			if ( triggeredTimer.Running )
			{
				triggeredTimer.Stop();
			}

			if ( hasBeenSetup && triggeredTimer.TimerDuration > 0f )
			{
				triggeredTimer.Start(gameObject, () =>
				{
					SetButtonState(ButtonState.NotTriggered, true);
				});
			}
		}
	}

	public bool resetTimerIfHitWhileTriggered { get; set; }
}
