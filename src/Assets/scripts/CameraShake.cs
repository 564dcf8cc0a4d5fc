/*
 * While enabled, jitters its object within shakeAmount of where it stood when enabled; disabling
 * puts it back.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	public float shakeAmount = 0.2f;
	Vector3 originalPos;

	void OnEnable()
	{
		originalPos = transform.position;
	}

	void Update()
	{
		transform.position = originalPos + Random.insideUnitSphere * shakeAmount;
	}

	void OnDisable()
	{
		transform.position = originalPos;
	}
}
