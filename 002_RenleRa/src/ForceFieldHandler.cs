using UnityEngine;

/// <summary>
/// Sits on a player's checker: a force field that does not allow this player pushes them back
/// with its power and flashes where they hit it.
/// </summary>
public class ForceFieldHandler : MonoBehaviour
{
	public GameObject player { get; private set; }

	void Start()
	{
		player = this.transform.parent.gameObject;
	}

	void OnTriggerEnter(Collider other)
	{
		ForceFieldController forceField = other.GetComponent<ForceFieldController>();
		if (forceField != null && forceField.allowedPlayer != player.GetComponent<PlayerController>().Number)
		{
			Vector3 playerPosition = player.GetComponent<Transform>().position;
			Vector3 pushDirection = playerPosition - other.GetComponent<Transform>().position;
			pushDirection.z = 0f;
			player.GetComponent<CharacterMotor>().SetVelocity(pushDirection.normalized * forceField.forceFieldPower);
			// The hit position is taken relative to the ship contents that hold the visual field.
			forceField.PlayHitAnimation(playerPosition - forceField.visualForceField.GetComponent<Transform>().parent.position);
		}
	}
}
