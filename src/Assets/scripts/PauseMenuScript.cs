/*
 * Keeps the static isGamePaused true while this script is enabled and active.
 */
using UnityEngine;

public class PauseMenuScript : MonoBehaviour {

	public static bool isGamePaused;

	void OnEnable()
	{
		isGamePaused = true;
	}

	void OnDisable()
	{
		isGamePaused = false;
	}
}
