using UnityEngine;

/// <summary>
/// Super weapon module: turns steadily around the ship, fires for fireTimer when fire is held while
/// Ready, then cools down for cooldownTimer; each change is announced to the weapon and console.
/// </summary>
public class YamatoModuleController : ModuleController
{
	public float rotationSpeed = 30f;
	public CoroutineTimer fireTimer = new CoroutineTimer(2f);
	public CoroutineTimer cooldownTimer = new CoroutineTimer(8f);

	public YamatoState currentState { get; private set; }

	void Start()
	{
		setState(YamatoState.Ready);
	}

	void Update()
	{
		transform.Rotate(new Vector3(0f, 0f, rotationSpeed * Time.deltaTime));

		if (currentState == YamatoState.Ready && inputFire)
		{
			setState(YamatoState.Firing);
			fireTimer.Start(gameObject, fireFinished);
		}
	}

	void OnDestroy()
	{
		fireTimer.Stop();
		cooldownTimer.Stop();
		setState(YamatoState.None);
	}

	private void fireFinished()
	{
		setState(YamatoState.Cooldown);
		cooldownTimer.Start(gameObject, cooldownFinished);
	}

	private void cooldownFinished()
	{
		setState(YamatoState.Ready);
	}

	private void setState(YamatoState newState)
	{
		YamatoState previousState = currentState;
		currentState = newState;
		EventManager.SharedInstance.Raise(new YamatoStateChangedEvent(gameObject, previousState, newState));
	}
}
