/*
 * Flashes two lens flares in turn forever. Each coroutine blinks its flare on and off twice in 0.1
 * s steps, pauses 0.2 s, then starts the other and finishes, so only one runs at a time and a full
 * cycle takes 1 s.
 */
using UnityEngine;
using System.Collections;

public class LensFlayerHandlerScript : MonoBehaviour {

	public LensFlare car1BL;
	public LensFlare car1RL;


	void Start () 
	{
	
		StartCoroutine(blueLight() );
	}

	void Update () 
	{
		
	}

	IEnumerator blueLight()
	{
		car1BL.enabled = true;
		yield return new WaitForSeconds(0.1f);
		car1BL.enabled = false;
		yield return new WaitForSeconds(0.1f);
		car1BL.enabled = true;
		yield return new WaitForSeconds(0.1f);
		car1BL.enabled = false;
		yield return new WaitForSeconds(0.2f);
		StartCoroutine( redLight() );
	}

	IEnumerator redLight()
	{
		car1RL.enabled = true;
		yield return new WaitForSeconds(0.1f);
		car1RL.enabled = false;
		yield return new WaitForSeconds(0.1f);
		car1RL.enabled = true;
		yield return new WaitForSeconds(0.1f);
		car1RL.enabled = false;
		yield return new WaitForSeconds(0.2f);
		StartCoroutine( blueLight() );
	}
}
