/*
 * Shows the loading image, then asks for the Gameplay scene.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {

	public GameObject loadingimage;

	public void loadingscreen()
	{
		loadingimage.SetActive (true);
		Application.LoadLevel ("Gameplay");
	}
}
