using UnityEngine;

/// <summary>
/// While enabled, jitters the bones around their resting positions each frame; disabling it puts
/// them back.
/// </summary>
public class BoneVibrator : MonoBehaviour
{
	public Transform[] bones;
	public float amplitude = 0.05f;

	private Vector3[] restingPositions;

	void Awake()
	{
		restingPositions = new Vector3[bones.Length];
		for (int i = 0; i < bones.Length; i++)
		{
			restingPositions[i] = bones[i].localPosition;
		}
	}

	void Update()
	{
		for (int i = 0; i < bones.Length; i++)
		{
			bones[i].localPosition = restingPositions[i] + Random.insideUnitSphere * amplitude;
		}
	}

	void OnDisable()
	{
		for (int i = 0; i < bones.Length; i++)
		{
			bones[i].localPosition = restingPositions[i];
		}
	}
}
