/*
 * Drives the example's scenes through Scenes.Load and the engine stub, stepping time with
 * Engine.Run and checking object states, saved PlayerPrefs and the captured console text. Each
 * test begins with the Load helper, which empties PlayerPrefs, sets the prefs it is given, sends
 * Console output to this test's writer, and runs one frame so Start has run. Steps are then called
 * by name, just as the example's command line calls them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

//The Unity stand-in is static: one scene at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	/// <summary>
	/// xUnit makes a new instance for each test, so each test reads only its own printed lines,
	/// such as the ad messages.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	Dictionary<string, Action<float>> Load(string scene, params (string key, int value)[] prefs)
	{
		// Emptied first so that prefs from the file or from earlier tests do not leak in.
		PlayerPrefs.DeleteAll();
		foreach (var (key, value) in prefs)
			PlayerPrefs.SetInt(key, value);
		Console.SetOut(output);
		var steps = Scenes.Load(scene);
		Engine.Run(0);
		return steps;
	}

	static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
	static bool Playing(string name) => GameObject.Find(name).GetComponent<AudioSource>().isPlaying;

	[Fact]
	public void SlideshowTurnsEverySixSecondsAndRoundAgain()
	{
		Load("menu");
		var menu = Find<MainMenuAnimationScript>();
		var images = new[] { menu.img1, menu.img2, menu.img3, menu.img4 };
		Assert.Equal(new[] { true, false, false, false }, images.Select(i => i.activeSelf));
		// 13 s is 650 frames; with a turn every six seconds that is two turns, reaching img3. 12 s
		// more makes 25 s, four turns, back to img1.
		Engine.Run(13);
		Assert.Equal(new[] { false, false, true, false }, images.Select(i => i.activeSelf));
		Engine.Run(12);
		Assert.Equal(new[] { true, false, false, false }, images.Select(i => i.activeSelf));
	}

	[Fact]
	public void LevelSelectionOpensSavedLevelsWithTheirStars()
	{
		// Levels 1 to 3 are open. Level 5 has stars saved but stays locked and shows none.
		Load("levels", ("totalLevels", 3), ("level1stars", 2), ("level3stars", 3), ("level5stars", 3));
		var script = Find<LevelSelectionScript>();
		for (int i = 0; i < 10; i++)
		{
			Assert.Equal(i >= 3, script.Locks.transform.GetChild(i).gameObject.activeSelf);
			Assert.Equal(i < 3, script.LevelParent.transform.GetChild(i).GetChild(2).GetComponent<Button>().enabled);
		}
		var stars = script.Stars.Select(s => Enumerable.Range(0, 3).Count(j => s.transform.GetChild(j).gameObject.activeSelf));
		Assert.Equal(new[] { 2, 0, 3, 0, 0, 0, 0, 0, 0, 0 }, stars);
	}

	[Fact]
	public void PickingAnOpenLevelLoadsGameplayAndALockedOneDoesNothing()
	{
		var steps = Load("levels");
		var script = Find<LevelSelectionScript>();
		// Index 4 is Level5, locked here, so the step skips it: no click sound and no scene.
		steps["click"](4);
		Assert.False(Playing("buttonclick"));
		Assert.Null(Application.loadedLevelName);
		steps["click"](0);
		Assert.True(Playing("buttonclick"));
		// The grid selection saves the zero-based index.
		Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel", -1));
		Assert.All(script.buttondisabled, b => Assert.False(b.activeSelf));
		Assert.Contains("AdMob: interstitial asked", output.ToString());
		Assert.True(script.loadingscreenscript.loadingimage.activeSelf);
		Assert.Equal("Gameplay", Application.loadedLevelName);
	}

	[Fact]
	public void SelectClicksAndBackGoesToTheMainMenu()
	{
		var steps = Load("levels");
		var script = Find<LevelSelectionScript>();
		steps["select"](0);
		Assert.True(Playing("buttonclick"));
		Assert.Null(Application.loadedLevelName);
		steps["back"](0);
		Assert.Equal("MainMenu 1", Application.loadedLevelName);
		Assert.False(script.logo.activeSelf);
		Assert.True(script.mainbtn.activeSelf);
	}

	[Fact]
	public void ScrollSelectionPicksTheNextLevelAndGoesBack()
	{
		var steps = Load("scroll");
		// The scroll selection saves index 4 as CurrentLevel 5, one more than the grid selection
		// does.
		steps["click"](4);
		Assert.True(Playing("buttonclick"));
		Assert.Equal(5, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.True(GameObject.Find("Loading").GetComponent<Image>().enabled);
		Assert.Equal("Environment Selection", Application.loadedLevelName);
		steps["back"](0);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelStartSetsUpTheSavedLevel()
	{
		// CurrentLevel 6 is the seventh level, so its text and clone use 7 and its start point
		// uses index 6.
		Load("play", ("CurrentLevel", 6));
		var game = Find<GameplayScript>();
		Assert.Equal("Level 7", game.leveltext.text);
		Assert.NotNull(GameObject.Find("Level7(Clone)"));
		Assert.Equal(new[] { game.mat[4], game.mat[5] }, game.Bike.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterials);
		Assert.Equal(new[] { game.mat[8] }, game.Bike.transform.GetChild(3).GetComponent<TrailRenderer>().sharedMaterials);
		Assert.Equal(game.Levelballposition[6], game.Bike.transform.position);
		Assert.Equal((360f, 150f, 90f, 1f, 4), (game.LevelTime, game.star1, game.star2, game.star3, GameplayScript.cratecount));
		Assert.All(game.GameButtons, b => Assert.False(b.activeSelf));
	}

	[Fact]
	public void ClockRunsFromTheStartAndFailsTheLevelAtZero()
	{
		var steps = Load("play", ("CurrentLevel", 0));
		var game = Find<GameplayScript>();
		Engine.Run(3);
		Assert.Null(game.TimeText.text);
		steps["start"](0);
		Assert.All(game.GameButtons, b => Assert.True(b.activeSelf));
		Engine.Run(5.5f);
		// The clock shows 84 s after 5.5 s and 4 s after 85.5 s, one second off per second; the
		// next 5 s cross zero and fail the level.
		Assert.Equal("1 : 24", game.TimeText.text);
		Engine.Run(80);
		Assert.Equal("0 : 04", game.TimeText.text);
		Assert.False(game.GameFailDialog.activeSelf);
		Engine.Run(5);
		Assert.True(game.GameFailDialog.activeSelf);
		Assert.False(Playing("GPSound"));
		Assert.True(Playing("LevelFailsound"));
	}

	[Fact]
	public void CompletingALevelSavesProgressAndStars()
	{
		var steps = Load("play", ("CurrentLevel", 0));
		var game = Find<GameplayScript>();
		steps["start"](0);
		steps["finish"](0);
		Assert.True(GameObject.Find("LevelEnd").GetComponent<Text>().enabled);
		Assert.True(game.Bike.GetComponent<Rigidbody>().isKinematic);
		// Finish shows LevelEnd at once. By 3.5 s the ad has been asked for and please wait
		// replaces LevelEnd, and a second later the dialog and the saves follow.
		Engine.Run(3.5f);
		Assert.Contains("AdMob: interstitial asked", output.ToString());
		Assert.False(GameObject.Find("LevelEnd").GetComponent<Text>().enabled);
		Assert.True(GameObject.Find("please wait").GetComponent<Image>().enabled);
		Engine.Run(1);
		Assert.True(game.GameCompleteDialog.activeSelf);
		Assert.Equal("0", game.RewardText.text);
		// With level 1 done, the next level is index 1, two levels are open and level 1 has three
		// stars.
		Assert.Equal((1, 2, 3), (PlayerPrefs.GetInt("CurrentLevel"), PlayerPrefs.GetInt("totalLevels"), PlayerPrefs.GetInt("level1stars")));
		Assert.True(Playing("LevelCompleteSound"));
		Assert.False(Playing("GPSound"));
	}

	[Fact]
	public void FinishingJustBeforeZeroStopsTheClockAndEndsTheLevelOnce()
	{
		var steps = Load("play", ("CurrentLevel", 0));
		var game = Find<GameplayScript>();
		steps["start"](0);
		// At 88 s about 2 s are left. Finishing stops the clock, so the later hammer hit and the
		// zero crossing change nothing.
		Engine.Run(88);
		steps["finish"](0);
		steps["hammer"](0);
		Engine.Run(5);
		Assert.Equal("0 : 02", game.TimeText.text);
		Assert.True(game.GameCompleteDialog.activeSelf);
		Assert.False(game.GameFailDialog.activeSelf);
		Assert.False(Playing("LevelFailsound"));
		Assert.Equal(1, PlayerPrefs.GetInt("level1stars"));
	}

	[Fact]
	public void PauseHoldsTheClockAndTakesTheAdsInTurn()
	{
		var steps = Load("play", ("CurrentLevel", 0));
		var game = Find<GameplayScript>();
		steps["start"](0);
		Engine.Run(2.5f);
		// The first pause asks AdMob and counts 1; the second asks Chartboost 1.5 s later and
		// counts 2.
		steps["pause"](0);
		Assert.True(game.pausedialouge.activeSelf);
		Assert.Contains("AdMob: interstitial asked", output.ToString());
		Assert.Equal(1, PlayerPrefs.GetInt("AdCallNo"));
		Engine.Run(3);
		// Three paused seconds leave the clock where it was.
		Assert.Equal("1 : 27", game.TimeText.text);
		steps["pause"](0);
		Assert.DoesNotContain("Chartboost", output.ToString());
		Engine.Run(1.5f);
		Assert.Contains("Chartboost: interstitial asked", output.ToString());
		Assert.Equal(2, PlayerPrefs.GetInt("AdCallNo"));
		game.pausedialouge.SetActive(false);
		Engine.Run(1);
		// Once the dialog closes, the clock runs again.
		Assert.Equal("1 : 26", game.TimeText.text);
	}

	[Fact]
	public void StarsFollowTheTimeLeft()
	{
		PlayerPrefs.DeleteAll();
		// Each threshold is inclusive: exactly 150 gives three stars, exactly 1 gives one, and 0.5
		// gives none.
		foreach (var (time, stars) in new[] { (150f, 3), (90f, 2), (1f, 1), (0.5f, 0) })
		{
			StarClass.SetStars(7, time, 150, 90, 1);
			Assert.Equal(stars, PlayerPrefs.GetInt("level7stars", -1));
		}
	}

	[Fact]
	public void HammerShakesTheCameraThenFailsTheLevel()
	{
		var steps = Load("play", ("CurrentLevel", 0));
		var game = Find<GameplayScript>();
		var cam = GameObject.Find("Main Camera");
		var place = cam.transform.position;
		steps["start"](0);
		// A hit ends play at once, with the buttons off and LevelFailed shown. The shake is on
		// within 1 s and off by 2.5 s with the camera back in place, and the fail dialog is up by
		// 4.5 s.
		steps["hammer"](0);
		steps["hammer"](0);
		Assert.All(game.GameButtons, b => Assert.False(b.activeSelf));
		Assert.True(GameObject.Find("LevelFailed").GetComponent<Text>().enabled);
		Engine.Run(1);
		Assert.True(cam.GetComponent<CameraShake>().enabled);
		Assert.NotEqual(place, cam.transform.position);
		Engine.Run(1.5f);
		Assert.False(cam.GetComponent<CameraShake>().enabled);
		Assert.Equal(place, cam.transform.position);
		Engine.Run(2);
		Assert.True(game.GameFailDialog.activeSelf);
		Assert.True(Playing("LevelFailsound"));
		// Exactly two AdMob prints appear in the whole output by the end.
		Assert.Equal(2, output.ToString().Split("AdMob").Length - 1);
	}

	[Fact]
	public void PoliceLightsFlashBlueTwiceThenRedTwice()
	{
		Load("play");
		var police = Find<LensFlayerHandlerScript>();
		var seen = "";
		// 52 one-frame runs make 1.04 s. seen keeps only changes, so B-B-R-R-B is the order of the
		// lights, with blanks between.
		for (int i = 0; i < 52; i++)
		{
			Engine.Run(Engine.frame);
			var now = police.car1BL.enabled ? "B" : police.car1RL.enabled ? "R" : "-";
			if (!seen.EndsWith(now))
				seen += now;
		}
		Assert.Equal("B-B-R-R-B", seen);
	}
}
