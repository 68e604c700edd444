/*
 * Each time the iteration timer calls back, sets the local Z rotation to the next value in
 * possibleAngles and wraps to index 0 after the last. With three angles the indices run 0, 1, 2,
 * 0.
 */
using UnityEngine;

public class IterateThroughZRotations : MonoBehaviour
{
	public CoroutineTimer iterationTimer;

	public float[] possibleAngles;

	int currentAngleIndex;

	Transform selfTransform;

	void Awake()
	{
		selfTransform = GetComponent<Transform>();
	}

	// Use this for initialization
	void Start()
	{
		iterationTimer.Start(gameObject, rotateToNextAngle);
	}

	void rotateToNextAngle()
	{
		selfTransform.localRotation = Quaternion.Euler(0, 0, possibleAngles[currentAngleIndex]);

		currentAngleIndex++;

		if (currentAngleIndex >= possibleAngles.Length)
			currentAngleIndex = 0;
	}
}
