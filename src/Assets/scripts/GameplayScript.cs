/*
 * Runs one play session of a level. Start reads the saved level index, recolours the bike and its
 * trail, spawns that level's prefab from Resources, places the bike and sets the countdown length.
 * Update counts the clock down once ShowGameButtons has marked the game as started, and calls
 * ShowGameOver when it runs out. Hazards such as HammerScript end a run through
 * GameFailForAdsCalling, which chains an interstitial, a wait image and the fail dialog on timers.
 * GameCompleteForAdsCalling does the same for a win and ends in ShowGameComplete, which saves
 * progress to PlayerPrefs. The static isGameStarted and isGameComplete flags let other scripts
 * stop reacting once a run has ended.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using ChartboostSDK;
public class GameplayScript : MonoBehaviour {

	public GameObject[] GameButtons;
	/// <summary>
	/// Static, so they outlive scene loads; Start resets both so a new run does not inherit the
	/// last run's end state.
	/// </summary>
	public static bool isGameStarted,isGameComplete;

	public Text TimeText;
	public float LevelTime;
	/// <summary>
	/// Seconds left on the clock, seeded from LevelTime at the end of Start and reduced by Update.
	/// </summary>
	private float currentTime;
	public Text leveltext;

	public GameObject GameCompleteDialog;
	public GameObject GameFailDialog;
	public Text RewardText;
	public GameObject GPsound;

	/// <summary>
	/// Time thresholds passed to StarClass.SetStars with the time left; levels 6 to 9 overwrite
	/// them in Start, and other levels keep the Inspector values.
	/// </summary>
	public float star1 ,star2,star3;

	/// <summary>
	/// Bike start positions indexed by the saved level index, so it needs an entry for each of the
	/// ten indices Start handles (0 to 9).
	/// </summary>
	public Vector3[] Levelballposition;
	public GameObject pausedialouge;

	public GameObject[] Levels;
	public GameObject Bike;

	/// <summary>
	/// Palette for bike and trail: levels 0, 1 and 5 use entries 0, 1 and 6, levels 2 to 4 use 2, 3
	/// and 7, and levels 6 to 9 use 4, 5 and 8, so at least nine entries are needed.
	/// </summary>
	public Material[] mat;

	/// <summary>
	/// Coin total for this run; it is reset in Start and raised by the coin score when the level is
	/// won.
	/// </summary>
	int cash;
	public Text objectivetext;

	/// <summary>
	/// Static values set per level in Start; nothing in this class reads them back.
	/// </summary>
	public static int countteleport;
	public static int cratecount;

	public Material[] bikeMaterials;
	public Material[] trailMaterials;


	void Start () {

		// Saved as a zero-based index, so 0 loads prefab Level1 and 9 loads Level10. An index with
		// no matching branch below loads no level and leaves LevelTime at its Inspector value.
		int currentLevel = PlayerPrefs.GetInt("CurrentLevel");
		print("currentlevel="+currentLevel);
		cash = 0;
		Bike.SetActive (true);
		isGameStarted=false;//Setting the game starting variable to false
		isGameComplete=false;//Setting the game complete variable to false
		
		// Gameplay buttons stay hidden until ShowGameButtons runs, which is also what starts the
		// clock.
		HideGameButtons();

		if (MainMenuScriptNew.isSoundOn == true)
			GPsound.SetActive (false);
		
		else
			GPsound.SetActive (true);


		if (currentLevel==0) {

			// sharedMaterials returns a copy of the array, so slots are edited on the copy and the
			// array is assigned back a few lines later; without those assignments the colours
			// would not change. Child 1 holds the bike mesh and child 3 its trail.
			bikeMaterials = Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials;
			bikeMaterials[0] = mat[0];
			bikeMaterials[1] = mat[1];
			trailMaterials = Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials;
			trailMaterials[0] = mat[6];
			Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials = trailMaterials;
			Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials = bikeMaterials;

			// Prefab names are one higher than the index, and LevelTime is the countdown in
			// seconds (90 here, shown as 1 : 30).
			Instantiate(Resources.Load("Level1") as GameObject);
			leveltext.text="Level 1";
			print("currentLEVEL"+currentLevel);
			Bike.transform.position=Levelballposition[currentLevel];
			LevelTime = 90;

		}


		if (currentLevel==1) {

			bikeMaterials = Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials;
			bikeMaterials[0] = mat[0];
			bikeMaterials[1] = mat[1];
			trailMaterials = Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials;
			trailMaterials[0] = mat[6];
			Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials = trailMaterials;
			Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials = bikeMaterials;
			
			Instantiate(Resources.Load("Level2") as GameObject);
			leveltext.text="Level 2";
			// Each level sets only the crate or teleport count it uses; the other static keeps
			// whatever value it last had.
			cratecount=0;
			print("currentLEVEL"+currentLevel);
			Bike.transform.position=Levelballposition[currentLevel];
			LevelTime = 150;
			

		}
		
		if (currentLevel==2) {
			
			bikeMaterials = Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials;
			bikeMaterials[0] = mat[2];
			bikeMaterials[1] = mat[3];
			trailMaterials = Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials;
			trailMaterials[0] = mat[7];
			Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials = trailMaterials;
			Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials = bikeMaterials;
			
			Instantiate(Resources.Load("Level3") as GameObject);
			leveltext.text="Level 3";
			countteleport=0;
			print("currentLEVEL"+currentLevel);
			Bike.transform.position=Levelballposition[currentLevel];
			LevelTime = 180;
			
			
		}
		
		if (currentLevel==3) {
			
			bikeMaterials = Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials;
			bikeMaterials[0] = mat[2];
			bikeMaterials[1] = mat[3];
			trailMaterials = Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials;
			trailMaterials[0] = mat[7];
			Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials = trailMaterials;
			Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials = bikeMaterials;
			
			Instantiate(Resources.Load("Level4") as GameObject);
			cratecount=1;
			leveltext.text="Level 4";
			print("currentLEVEL"+currentLevel);
			Bike.transform.position=Levelballposition[currentLevel];
			LevelTime = 180;
			
			
		}
		
		if (currentLevel==4) {
			
			bikeMaterials = Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials;
			bikeMaterials[0] = mat[2];
			bikeMaterials[1] = mat[3];
			trailMaterials = Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials;
			trailMaterials[0] = mat[7];
			Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials = trailMaterials;
			Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials = bikeMaterials;
			
			Instantiate(Resources.Load("Level5") as GameObject);
			cratecount=2;
			leveltext.text="Level 5";
			print("currentLEVEL"+currentLevel);
			Bike.transform.position=Levelballposition[currentLevel];
			LevelTime = 240;
			
			
		}

		if (currentLevel==5) {
			
			bikeMaterials = Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials;
			bikeMaterials[0] = mat[0];
			bikeMaterials[1] = mat[1];
			trailMaterials = Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials;
			trailMaterials[0] = mat[6];
			Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials = trailMaterials;
			Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials = bikeMaterials;
			
			Instantiate(Resources.Load("Level6") as GameObject);
			leveltext.text="Level 6";
			cratecount=3;
			print("currentLEVEL"+currentLevel);
			Bike.transform.position=Levelballposition[currentLevel];
			LevelTime = 300;
			
			
		}

		if (currentLevel==6) {
			
			bikeMaterials = Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials;
			bikeMaterials[0] = mat[4];
			bikeMaterials[1] = mat[5];
			trailMaterials = Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials;
			trailMaterials[0] = mat[8];
			Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials = trailMaterials;
			Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials = bikeMaterials;
			
			// Star thresholds are assigned only for this level and the next three.
			star1=150;
			star2=90;
			star3=1;
			Instantiate(Resources.Load("Level7") as GameObject);
			leveltext.text="Level 7";
			cratecount=4;
			print("currentLEVEL"+currentLevel);
			Bike.transform.position=Levelballposition[currentLevel];
			LevelTime = 360;
			
			
		}

		if (currentLevel==7) {
			
			bikeMaterials = Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials;
			bikeMaterials[0] = mat[4];
			bikeMaterials[1] = mat[5];
			trailMaterials = Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials;
			trailMaterials[0] = mat[8];
			Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials = trailMaterials;
			Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials = bikeMaterials;

			star1=180;
			star2=120;
			star3=1;
			
			Instantiate(Resources.Load("Level8") as GameObject);
			leveltext.text="Level 8";
			countteleport=1;
			print("currentLEVEL"+currentLevel);
			Bike.transform.position=Levelballposition[currentLevel];
			LevelTime = 420;
			
			
		}

		if (currentLevel==8) {
			
			bikeMaterials = Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials;
			bikeMaterials[0] = mat[4];
			bikeMaterials[1] = mat[5];
			trailMaterials = Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials;
			trailMaterials[0] = mat[8];
			Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials = trailMaterials;
			Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials = bikeMaterials;

			star1=240;
			star2=120;
			star3=1;
			
			Instantiate(Resources.Load("Level9") as GameObject);
			leveltext.text="Level 9";
			countteleport=2;
			print("currentLEVEL"+currentLevel);
			Bike.transform.position=Levelballposition[currentLevel];
			LevelTime = 480;
			
			
		}

		if (currentLevel==9) {
			
			bikeMaterials = Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials;
			bikeMaterials[0] = mat[4];
			bikeMaterials[1] = mat[5];
			trailMaterials = Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials;
			trailMaterials[0] = mat[8];
			Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials = trailMaterials;
			Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials = bikeMaterials;

			star1=240;
			star2=120;
			star3=1;
			
			Instantiate(Resources.Load("Level10") as GameObject);
			leveltext.text="Level 10";
			countteleport=3;
			print("currentLEVEL"+currentLevel);
			Bike.transform.position=Levelballposition[currentLevel];
			LevelTime = 540;
			
			
		}
		// Runs after the branches so the clock starts from whichever LevelTime was chosen.
		currentTime = LevelTime;
	}


	
	public void HideGameButtons()
	{
		foreach(var B in GameButtons)
		{
			B.SetActive(false);
		}

	}
	/// <summary>
	/// Besides showing the buttons, this is the only place in this class that sets isGameStarted,
	/// so the countdown in Update waits for it.
	/// </summary>
	public void ShowGameButtons()
	{
		foreach(var B in GameButtons)
		{
			B.SetActive(true);
		}
		isGameStarted=true;
	}
	
	
	void Update () {

		// Stores the fixed-step game time every frame; ShowGameComplete reads this key back.
		PlayerPrefs.SetFloat ("Time", Time.fixedTime);

		// Ticks only while a run is started, not finished and not paused through PauseMenuScript.
		// Time.deltaTime is scaled, so a timeScale of 0 also freezes the clock.
		if(isGameStarted == true && !isGameComplete && currentTime>0 && !PauseMenuScript.isGamePaused)
		{
			currentTime-=Time.deltaTime;
			TimeText.text =(ToMinuteSeconds(currentTime));

		}
		else if(isGameStarted == true && !isGameComplete && currentTime <=0 && !PauseMenuScript.isGamePaused)
		{
			// Reached on the first frame the clock is at or below zero; ShowGameOver sets
			// isGameComplete, so neither branch runs after that.
			ShowGameOver();
		}
		
		
	}
	
	
	/// <summary>
	/// Ends a run as a loss on a fixed schedule: the result text shows at once, at 2 s an
	/// interstitial is shown and the text hidden, at 3 s the wait image appears, and at 4 s the
	/// fail dialog opens. Setting isGameComplete first stops the clock and keeps HammerScript from
	/// triggering again in between.
	/// </summary>
	public void GameFailForAdsCalling()
	{

		GameObject.Find( "LevelFailed" ).transform.GetComponent<Text> ().enabled = true;
		isGameComplete = true;
		Invoke ("AdsCalling", 2);
		Invoke ("pleasewaitImage", 3f);
		Invoke ("ShowGameOver", 4f);
	}

	public void GameCompleteForAdsCalling()
	{
		GameObject.Find( "LevelEnd" ).transform.GetComponent<Text> ().enabled = true;
		isGameComplete = true;
		Invoke ("AdsCalling", 2);
		Invoke ("pleasewaitImage", 3f);
		Invoke ("ShowGameComplete", 4f);
		// Freezes the bike in place so physics cannot move it during the four-second wait.
		Bike.GetComponent<Rigidbody>().isKinematic = true;

	}

	/// <summary>
	/// Serves both the win and the loss path, so it hides whichever end text is currently showing.
	/// </summary>
	public void AdsCalling()
	{
		FindObjectOfType<GoogleMobileAdsDemoScript> ().ShowInterstitial ();
		
		if (GameObject.Find( "LevelEnd" ).transform.GetComponent<Text> ().enabled == true) 
		{
			GameObject.Find( "LevelEnd" ).transform.GetComponent<Text> ().enabled = false;		
		}
		if (GameObject.Find( "LevelFailed" ).transform.GetComponent<Text> ().enabled == true) 
		{
			GameObject.Find( "LevelFailed" ).transform.GetComponent<Text> ().enabled = false;
		}
		

	}
	public void pleasewaitImage()
	{
		GameObject.Find( "please wait" ).transform.GetComponent<Image> ().enabled = true;
		GameObject.Find( "please wait" ).transform.GetChild(0).gameObject.SetActive(true);
	}


	public void ShowGameOver()
	{

		// Used both when the timer expires in Update and by the delayed fail path, so it hides the
		// wait image even when it was never shown.
		FindObjectOfType<GoogleMobileAdsDemoScript> ().ShowInterstitial ();

		GameObject.Find( "please wait" ).transform.GetComponent<Image> ().enabled = false;
		GameObject.Find( "please wait" ).transform.GetChild(0).gameObject.SetActive(false);
		isGameComplete = true;
		
		HideGameButtons();
		GameObject.Find ("GPSound").GetComponent<AudioSource> ().Stop ();
		GameObject.Find ("LevelFailsound").GetComponent<AudioSource> ().Play ();
		
		GameFailDialog.SetActive(true);

		
	}
	
	public void ShowGameComplete()
	{
		
		GameObject.Find( "please wait" ).transform.GetComponent<Image> ().enabled = false;
		GameObject.Find( "please wait" ).transform.GetChild(0).gameObject.SetActive(false);

		// CurrentLevel is the index just played and totalLevels the count of unlocked levels. For
		// example, finishing index 2 with totalLevels 3 saves CurrentLevel 3, which matches
		// totalLevels and raises it to 4, so LevelSelectionScript unlocks four level buttons.
		// Replaying an earlier level leaves totalLevels unchanged.
		int totalLevels = PlayerPrefs.GetInt("totalLevels",1);
		int currentLevel = PlayerPrefs.GetInt("CurrentLevel",1);
		currentLevel++;
		PlayerPrefs.SetInt("CurrentLevel",currentLevel);
		
		cash+=playercontroller.coinscore;
		RewardText.text = playercontroller.coinscore.ToString();
		// Receives the already incremented index together with the seconds left and the three
		// thresholds.
		StarClass.SetStars(currentLevel, currentTime, star1, star2, star3);
		print("here Web are total levels" + totalLevels);
		print("here Web are current level" + currentLevel);
		if(currentLevel == totalLevels)
		{
			totalLevels++;
			PlayerPrefs.SetInt("totalLevels", totalLevels);
		}
		
		isGameComplete = true;
		HideGameButtons();
		GameCompleteDialog.SetActive(true);
		Bike.GetComponent<Rigidbody>().isKinematic = true;
		GameObject.Find ("GPSound").GetComponent<AudioSource> ().Stop ();
		GameObject.Find ("LevelCompleteSound").GetComponent<AudioSource> ().Play ();

		// Holds the fixed-step time stored by Update, not the countdown.
		float timeRemaining = PlayerPrefs.GetFloat ("Time");
		print (timeRemaining);
		
		
	}
	
	/// <summary>
	/// Truncates to whole seconds and pads seconds below ten: 75.6 gives "1 : 15", 65 gives "1 :
	/// 05", and a slightly negative value such as -0.4 truncates to 0 and gives "0 : 00".
	/// </summary>
	static string ToMinuteSeconds(float time)
	{
		int min = ((int)time)/60;
		int sec = ((int)time)%60;
		if(sec < 10)
			return min+" : 0"+sec;
		else
			return min+" : "+sec;
	}

	/// <summary>
	/// Alternates ad networks using a saved counter. An even AdCallNo shows a Unity ad, or a Google
	/// interstitial if none is ready; an odd one shows a Chartboost interstitial after one second.
	/// The counter is saved after each press, so 0 gives Unity and saves 1, and the next press
	/// gives Chartboost and saves 2. The pause dialog opens either way.
	/// </summary>
	public void pausebuttonclicked()
	{
		int adCallMethod = PlayerPrefs.GetInt ("AdCallNo", 0);
		if (adCallMethod % 2 ==0)
		{
			print("Call to unity ad");
			if (Advertisement.IsReady())
			{
				Advertisement.Show();
			}
			else{
				
				FindObjectOfType<GoogleMobileAdsDemoScript> ().ShowInterstitial ();
			}
		}
		
		else
		{
			print("Call to chartboost ad");
			Invoke("ShowChartboostAd", 1f);

		}
		adCallMethod++;
		
		PlayerPrefs.SetInt ("AdCallNo", adCallMethod);

		pausedialouge.SetActive (true);		
	}

	public void ShowChartboostAd()
	{
		Chartboost.showInterstitial(CBLocation.Default);
	}
}
