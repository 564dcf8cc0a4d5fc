/*
 * Finds the scene object named Levels when it starts; nothing else happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelManagerScript : MonoBehaviour {

	private GameObject LevelParent;
	public Text LevelText;


	void Start () {
		
		LevelParent = GameObject.Find ("Levels");
	}
	
	
	void Update () {
		
	}
}
