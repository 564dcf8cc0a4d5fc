/*
 * Builds the level selection screen from saved progress. The first totalLevels of ten level
 * entries lose their lock and keep their button enabled, and the rest stay locked with their
 * buttons disabled. Each unlocked level shows as many star children as its saved level{n}stars
 * count. Choosing a level saves its index as CurrentLevel, hides the menu buttons, shows an
 * interstitial and hands off to the loading screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionScript : MonoBehaviour
{

	private GameObject[] locks;

	public GameObject[] Stars;

	private int selectedLevel;

	public GameObject[] buttondisabled;
	public LoadingScreen loadingscreenscript;
	public GameObject sound;

	public GameObject Locks;


	public GameObject logo;
	public GameObject mainbtn;
	public GameObject LevelParent;



	void Start()
	{
		int level = PlayerPrefs.GetInt ("CurrentLevel");
		print("currentlevel"+level);
		Time.timeScale = 1;
		locks = new GameObject[10];
		
		int totalLevels = PlayerPrefs.GetInt ("totalLevels", 1);
		print ("totallevels" + totalLevels);
		
		selectedLevel = totalLevels - 1;

		print ("selected level = " + selectedLevel);

		for (int i = 0; i < 10; i++) {

			locks[i] = Locks.transform.GetChild(i).gameObject;
		}

		// Everything is first locked and enabled, then the loops below unlock and disable by
		// totalLevels. For example, totalLevels 3 unlocks entries 0 to 2 and disables the buttons
		// of entries 3 to 9. Child 2 of each level entry holds its button.
		for (int i = 0; i < 10; i++) {

			locks[i].SetActive (true);

			LevelParent.transform.GetChild(i).transform.GetChild(2).GetComponent<Button>().enabled=true;

		}
		
		for (int i = 0; i < totalLevels && i < 10; i++) {

			locks[i].SetActive (false);

		}
		for (int j = totalLevels; j < 10; j++) {
			
			LevelParent.transform.GetChild(j).transform.GetChild(2).GetComponent<Button>().enabled=false;
		}

		for (int i=0; i<totalLevels && i<10; i++)
		{

			
			// Star keys are one-based, so entry 0 reads level1stars, and a missing key gives 0
			// stars.
			int stars = PlayerPrefs.GetInt ("level"+(i+1)+"stars");
			
			for(int j=0;j<stars;j++)
			{
				Stars[i].transform.GetChild(j).gameObject.SetActive(true);
			}
		}

		if (MainMenuScriptNew.isSoundOn == true)
			sound.SetActive (false);
		
		else
			sound.SetActive (true);
	}
	
	
	public void LevelButtonClicked(int level)
	{
		GameObject.Find ("buttonclick").GetComponent<AudioSource> ().Play ();
		// Stored as given; GameplayScript reads it as a zero-based index.
		PlayerPrefs.SetInt ("CurrentLevel", level);

		for(int i=0; i<=3; i++)
		{
			buttondisabled[i].SetActive(false);

		}
		
		FindObjectOfType<GoogleMobileAdsDemoScript> ().ShowInterstitial ();
		loadingscreenscript.loadingscreen ();
	}
	public void SelectButtonClicked() {
		GameObject.Find ("buttonclick").GetComponent<AudioSource> ().Play ();
	}
	
	public void BackButtonClicked()
	{
		GameObject.Find ("buttonclick").GetComponent<AudioSource> ().Play ();
		Application.LoadLevel ("MainMenu 1");
		logo.SetActive (false);
		mainbtn.SetActive (true);

	}
}
