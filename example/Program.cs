// The example: Unity's part of the game and no more. It builds one scene's objects in code, as the game's
// scene holds them, runs its frames, presses its buttons and prints what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene builder returns a map from step name to an action that takes the step's number, and
/// Main runs those actions in argument order between frames.
/// </summary>
public static class Scenes {

	const string usage = "usage: dotnet run --project example -- menu|levels|scroll|play [wait:N|click:N|select|back|start|pause|finish|hammer ...]";

	public static int Main(string[] args)
	{
		var steps = args.Length > 0 ? Load(args[0]) : null;
		var parsed = args.Skip(1).Select(a => a.Split(':')).ToList();
		// Each argument is a step name, with an optional colon and a number read in invariant
		// culture. One unknown name such as "jump", or a bad number such as "click:x", stops the
		// run before any frame and returns 1. For the menu scene the map is empty, so only wait
		// passes.
		if (steps == null || parsed.Any(p => p[0] != "wait" && !steps.ContainsKey(p[0]) || p.Length > 1 && !float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
		{
			Console.Error.WriteLine(usage);
			return 1;
		}
		// Running one frame first means every active script has had Start before the first step,
		// because Run never runs fewer than one frame.
		Engine.Run(0);
		foreach (var p in parsed)
		{
			// A step without a number gets 0. So "click" means the first level, a bare "wait"
			// still runs one frame, and "wait:1.5" runs 75 frames of 0.02 s.
			float n = p.Length > 1 ? float.Parse(p[1], CultureInfo.InvariantCulture) : 0;
			if (p[0] == "wait")
				Engine.Run(n);
			else
				steps[p[0]](n);
		}
		// Only roots start a tree, since Print walks the children itself; inactive objects are
		// still printed, with a mark.
		foreach (var g in Engine.objects.Where(g => g.transform.parent == null))
			Print(g.transform, "");
		if (Application.loadedLevelName != null)
			Console.WriteLine("Scene loaded: " + Application.loadedLevelName);
		// Saving at the end keeps what the steps stored, such as stars and open levels, for the
		// next run.
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>
	/// Prints one line per object: its name, an inactive mark, the position unless it is (0,0,0),
	/// and a part for each component of a known kind. Other components, Transform among them, add
	/// nothing. For example, the bike's body prints as "Body | MeshRenderer BikeBody, BikeSeat".
	/// </summary>
	static void Print(Transform t, string indent)
	{
		var line = indent + t.gameObject.name + (t.gameObject.activeSelf ? "" : " (inactive)");
		if (t.position != default)
			line += " at " + t.position;
		foreach (var c in t.gameObject.GetComponents<Component>())
			line += c switch {
				Text text => $" | Text \"{text.text}\" {(text.enabled ? "shown" : "hidden")}",
				AudioSource a => " | AudioSource " + (a.isPlaying ? "playing" : "stopped"),
				Renderer r => $" | {r.GetType().Name} {string.Join(", ", r.sharedMaterials.Select(m => m.name))}",
				Rigidbody r => " | Rigidbody isKinematic " + r.isKinematic,
				Image or Button or LensFlare or CameraShake => $" | {c.GetType().Name} {(((Behaviour)c).enabled ? "on" : "off")}",
				_ => ""
			};
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++)
			Print(t.GetChild(i), indent + "  ");
	}

	//Clears the scene and builds the named one; returns its steps, or null for an unknown scene
	public static Dictionary<string, Action<float>> Load(string scene)
	{
		// Clearing first drops the previous scene's objects, timers and clock, so several loads in
		// one process, as the tests do, each start from nothing.
		Engine.Clear();
		switch (scene)
		{
		case "menu": return Menu();
		case "levels": return Levels();
		case "scroll": return Scroll();
		case "play": return Play();
		}
		return null;
	}

	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent?.transform);
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// The object gets its active flag before the component is added. An inactive object therefore
	/// gets no OnEnable now, only once it is shown later.
	/// </summary>
	static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
	{
		return Make(name, parent, active).AddComponent<T>();
	}

	static Dictionary<string, Action<float>> Menu()
	{
		var menu = Add<MainMenuAnimationScript>("MainMenu");
		menu.img1 = Make("img1", menu.gameObject);
		menu.img2 = Make("img2", menu.gameObject);
		menu.img3 = Make("img3", menu.gameObject);
		menu.img4 = Make("img4", menu.gameObject);
		return new Dictionary<string, Action<float>>();
	}

	static Dictionary<string, Action<float>> Levels()
	{
		var script = Add<LevelSelectionScript>("LevelSelection");
		var canvas = Make("Canvas");
		script.Locks = Make("Locks", canvas);
		script.LevelParent = Make("LevelParent", canvas);
		var stars = Make("Stars", canvas);
		script.Stars = new GameObject[10];
		// Each level gets the children Frame, Number and Button in that order, which is why the
		// click step reads GetChild(2). Its three stars start hidden.
		for (int i = 0; i < 10; i++)
		{
			Make("Lock" + (i + 1), script.Locks);
			var level = Make("Level" + (i + 1), script.LevelParent);
			Make("Frame", level);
			Make("Number", level);
			Add<Button>("Button", level);
			script.Stars[i] = Make("Stars" + (i + 1), stars);
			for (int j = 0; j < 3; j++)
				Make("Star" + (j + 1), script.Stars[i], false);
		}
		script.buttondisabled = new[] { Make("select", canvas), Make("back", canvas), Make("next", canvas), Make("previous", canvas) };
		script.loadingscreenscript = Add<LoadingScreen>("LoadingScreen", canvas);
		script.loadingscreenscript.loadingimage = Make("LoadingImage", script.loadingscreenscript.gameObject, false);
		script.logo = Make("logo", canvas);
		script.mainbtn = Make("mainbtn", canvas, false);
		script.sound = Make("sound", null, false);
		Add<AudioSource>("buttonclick");
		Add<GoogleMobileAdsDemoScript>("AdMob");
		return new Dictionary<string, Action<float>> {
			["click"] = n => {
				// n is the zero-based level index, so click:0 is Level1 and n must be 0 to 9; a
				// fraction is cut, so 2.7 picks index 2. A level whose Button is disabled ignores
				// the click.
				if (script.LevelParent.transform.GetChild((int)n).GetChild(2).GetComponent<Button>().enabled)
					script.LevelButtonClicked((int)n);
			},
			["select"] = n => script.SelectButtonClicked(),
			["back"] = n => script.BackButtonClicked(),
		};
	}

	static Dictionary<string, Action<float>> Scroll()
	{
		var script = Add<LevelSelectionScriptScroll>("LevelSelection");
		Add<AudioSource>("buttonclick");
		Add<Image>("Loading").enabled = false;
		return new Dictionary<string, Action<float>> {
			["click"] = n => script.LevelButtonClicked((int)n),
			["back"] = n => script.BackButtonClicked(),
		};
	}

	static Dictionary<string, Action<float>> Play()
	{
		var game = Add<GameplayScript>("Gameplay");
		game.star1 = 60;
		game.star2 = 30;
		game.star3 = 1;
		game.Bike = Make("Bike");
		game.Bike.tag = "Player";
		game.Bike.AddComponent<Rigidbody>();
		var collider = game.Bike.AddComponent<Collider>();
		// The bike's children keep the order Wheels, Body, Rider, Trail; the tests read Body as
		// child 1 and Trail as child 3.
		Make("Wheels", game.Bike);
		Add<MeshRenderer>("Body", game.Bike).sharedMaterials = new[] { new Material { name = "BikeBody" }, new Material { name = "BikeSeat" } };
		Make("Rider", game.Bike);
		Add<TrailRenderer>("Trail", game.Bike).sharedMaterials = new[] { new Material { name = "Trail" } };
		game.mat = Enumerable.Range(0, 9).Select(i => new Material { name = "mat" + i }).ToArray();
		// Ten start points lie 100 apart along z, so index i is at (0, 1, 100·i).
		game.Levelballposition = Enumerable.Range(0, 10).Select(i => new Vector3(0, 1, 100 * i)).ToArray();

		var canvas = Make("Canvas");
		game.TimeText = Add<Text>("TimeText", canvas);
		game.leveltext = Add<Text>("leveltext", canvas);
		game.GameButtons = new[] { Make("Accelerate", canvas), Make("Brake", canvas), Make("PauseButton", canvas) };
		game.GameCompleteDialog = Make("GameCompleteDialog", canvas, false);
		game.RewardText = Add<Text>("RewardText", game.GameCompleteDialog);
		game.GameFailDialog = Make("GameFailDialog", canvas, false);
		// The dialog is made inactive, so PauseMenuScript gets no OnEnable and isGamePaused is not
		// set until the dialog is shown.
		game.pausedialouge = Add<PauseMenuScript>("PauseDialog", canvas, false).gameObject;
		Add<Text>("LevelEnd", canvas).enabled = false;
		Add<Text>("LevelFailed", canvas).enabled = false;
		var wait = Add<Image>("please wait", canvas);
		wait.enabled = false;
		Make("Spinner", wait.gameObject, false);

		var music = Add<AudioSource>("GPSound");
		music.Play();
		game.GPsound = music.gameObject;
		Add<AudioSource>("LevelFailsound");
		Add<AudioSource>("LevelCompleteSound");
		Add<GoogleMobileAdsDemoScript>("AdMob");

		var cam = Make("Main Camera");
		cam.transform.position = new Vector3(0, 3, -10);
		// Adding the component to the active camera calls OnEnable, which records (0, 3, -10).
		// Disabling it at once calls OnDisable, which puts that same place back, so the camera
		// stays still until a shake.
		cam.AddComponent<CameraShake>().enabled = false;
		var hammer = Add<HammerScript>("Hammer");
		hammer.cam = cam;
		var police = Add<LensFlayerHandlerScript>("PoliceCar");
		police.car1BL = Add<LensFlare>("BlueLight", police.gameObject);
		police.car1RL = Add<LensFlare>("RedLight", police.gameObject);
		police.car1RL.enabled = false;
		Add<LevelManagerScript>("LevelManager");
		Make("Levels");
		return new Dictionary<string, Action<float>> {
			["start"] = n => game.ShowGameButtons(),
			["pause"] = n => game.pausebuttonclicked(),
			["finish"] = n => game.GameCompleteForAdsCalling(),
			["hammer"] = n => hammer.gameObject.SendMessage("OnTriggerEnter", collider),
		};
	}
}
