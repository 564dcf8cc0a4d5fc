/*
 * Turns a player touching this trigger into a lost run with a two-second camera shake, unless the
 * run has already ended.
 */
using UnityEngine;

public class HammerScript : MonoBehaviour {

	public GameObject cam;
	bool iscamshake;






	void Update()
	{
		// The trigger only raises a flag; on the next frame this enables the shake, schedules
		// ShakeDisable after 2 s and clears the flag so it is scheduled once.
		if(iscamshake)
		{
			cam.GetComponent<CameraShake>().enabled=true;
			Invoke("ShakeDisable",2f);
			iscamshake=false;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag.Equals ("Player") && !GameplayScript.isGameComplete) {

			iscamshake=true;
			FindObjectOfType<GameplayScript> ().HideGameButtons ();		
			FindObjectOfType<GameplayScript> ().GameFailForAdsCalling ();
		}
	}

	void ShakeDisable()
	{
		cam.GetComponent<CameraShake>().enabled=false;
	}
}
