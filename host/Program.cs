// The start: a short example host in place of Unity's player and scene files. It builds the objects,
// components and inspector values of the two scenes, registers them with the engine's stand-in and
// plays them from typed commands. Art and sound are blank named placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Program {

	/// <summary>
	/// Each engine frame advances this many seconds, before Time.timeScale scales it. For example,
	/// "wait 2.5" runs 125 frames, and Run's closing frame makes 126, which is 2.52 s.
	/// </summary>
	const float FrameLength = 0.02f;
	/// <summary>
	/// These are static so that they survive scene rebuilds. MainMenu copies the two flags into the
	/// manager each time the menu scene is built. Quit ends Main's loop and is set through
	/// Application.quitting.
	/// </summary>
	public static bool PlayerSelectionIncluded, GameModesIncluded, Quit;
	/// <summary>
	/// The one material is shared by every scene build. CarSelection receives it and sets its
	/// mainTexture, and Print reads that texture's name for the object that carries a
	/// PlayerController.
	/// </summary>
	static readonly Material TruckMaterial = new Material { name = "TruckMaterial" };

	/// <summary>
	/// Registration order fixes the build indices: MainMenu is 0 and GamePlay is 1. Boot loads
	/// index 0, and loading by name looks up this list.
	/// </summary>
	static Program () {
		Engine.AddScene ("MainMenu", MainMenu);
		Engine.AddScene ("GamePlay", GamePlay);
		Application.quitting += () => Quit = true;
	}

	static void Main (string[] args) {
		Boot (args);
		string line;
		// The loop stops on Quit or at the end of input. A failing command, such as "click" with
		// no name or an unknown key, only prints the innermost exception's message, and the
		// session goes on.
		while (!Quit && (line = Console.ReadLine ()) != null) {
			try {
				Run (line);
			} catch (Exception e) {
				Console.WriteLine (e.GetBaseException ().Message);
			}
		}
	}

	/// <summary>Loads the main menu; two arguments set PlayerSelectionIncluded and GameModesIncluded.</summary>
	public static void Boot (params string[] args) {
		// With fewer than two arguments, both flags are true. With two, bool.Parse reads them, so
		// any text other than true or false throws.
		PlayerSelectionIncluded = args.Length < 2 || bool.Parse (args [0]);
		GameModesIncluded = args.Length < 2 || bool.Parse (args [1]);
		Quit = false;
		// LoadScene only marks the scene as pending. The Frame after it tears down the old
		// objects, builds menu scene 0 and runs Awake and Start, so Print shows the finished
		// scene.
		UnityEngine.SceneManagement.SceneManager.LoadScene (0);
		Engine.Frame (FrameLength);
		Print ();
	}

	public static void Run (string line) {
		// Words are split on spaces, so an object name with a space can never be addressed.
		string[] word = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0) {
			return;
		}
		if (word [0] == "click") {
			// Only buttons that are shown and interactable match, and the first in depth-first
			// order wins. A "Back" button in a hidden panel is skipped, and clicking a locked
			// level prints the message and runs no frame.
			Button button = Shown ().Select (o => o.GetComponent<Button> ()).FirstOrDefault (b => b && b.interactable && b.gameObject.name == word [1]);
			if (!button) {
				Console.WriteLine ("There is no button " + word [1] + " to click.");
				return;
			}
			button.onClick.Invoke ();
		} else if (word [0] == "key") {
			// Unknown key names throw. The key is down for exactly one frame, and the up mark is
			// seen by the closing frame at the end of Run.
			KeyCode key = Enum.Parse<KeyCode> (word [1]);
			Engine.Key (key, true);
			Engine.Frame (FrameLength);
			Engine.Key (key, false);
		} else if (word [0] == "wait") {
			// Seconds become a rounded frame count. Every command also gets the closing frame
			// below, so "wait 1" runs 50 + 1 = 51 frames.
			for (int i = (int)Math.Round (float.Parse (word [1], CultureInfo.InvariantCulture) / FrameLength); i > 0; i--) {
				Engine.Frame (FrameLength);
			}
		} else if (word [0] == "touch" || word [0] == "leave") {
			// The lookup goes by name among shown objects only. When both are missing, the message
			// names the first.
			GameObject a = Shown ().FirstOrDefault (o => o.name == word [1]), b = Shown ().FirstOrDefault (o => o.name == word [2]);
			if (!a || !b) {
				Console.WriteLine ("There is no " + (a ? word [2] : word [1]) + " to touch.");
				return;
			}
			// Enter or exit messages reach both sides at once, outside any frame. While a pair
			// stays in contact, each later frame sends OnTriggerStay.
			Engine.Touch (a, b, word [0] == "touch");
		} else {
			Console.WriteLine ("Commands: click NAME, key NAME, wait SECONDS, touch A B, leave A B.");
			return;
		}
		// Every command ends with one frame. If a scene was built at the end of it, one more frame
		// lets the new scene's Update run before printing.
		if (Engine.Frame (FrameLength)) {
			// A scene loaded at the end of that frame: show it after its first Update.
			Engine.Frame (FrameLength);
		}
		Print ();
	}

	static IEnumerable<GameObject> Shown () => Tree ().Select (s => s.o);

	/// <summary>
	/// Roots come in creation order, because Scene.GetRootGameObjects filters the engine's object
	/// list.
	/// </summary>
	static IEnumerable<(GameObject o, int depth)> Tree () => UnityEngine.SceneManagement.SceneManager.GetActiveScene ().GetRootGameObjects ().SelectMany (o => Shown (o, 0));

	/// <summary>
	/// This is a pre-order walk. An inactive object hides its whole subtree, even children that are
	/// active themselves.
	/// </summary>
	static IEnumerable<(GameObject o, int depth)> Shown (GameObject o, int depth) {
		if (!o.activeSelf) {
			yield break;
		}
		yield return (o, depth);
		for (int i = 0; i < o.transform.childCount; i++) {
			foreach (var child in Shown (o.transform.GetChild (i).gameObject, depth + 1)) {
				yield return child;
			}
		}
	}

	/// <summary>
	/// Each object prints on one line, indented two spaces per depth. Marks are added only where
	/// they apply; for example, a slider prints as " 42.5/100", and position or rotation print only
	/// when not all zero.
	/// </summary>
	static void Print () {
		Console.WriteLine ("== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name + (AudioListener.pause ? " (sound off)" : ""));
		foreach (var (o, depth) in Tree ()) {
			Text text = o.GetComponent<Text> ();
			Slider slider = o.GetComponent<Slider> ();
			Button button = o.GetComponent<Button> ();
			Image image = o.GetComponent<Image> ();
			AudioSource audio = o.GetComponent<AudioSource> ();
			Vector3 at = o.transform.position, turned = o.transform.rotation.eulerAngles;
			Console.WriteLine (new string (' ', 2 * depth) + o.name
				+ (text ? " \"" + text.text + "\"" : "")
				+ (slider ? string.Format (CultureInfo.InvariantCulture, " {0:0.#}/{1}", slider.value, slider.maxValue) : "")
				+ (button && !button.interactable ? " (locked)" : "")
				+ (image && image.sprite ? " [" + image.sprite.name + "]" : "")
				+ (audio ? " ~" + (audio.clip ? audio.clip.name : "") + (audio.isPlaying ? " playing" : " stopped") + (audio.mute ? " muted" : "") : "")
				+ (at.x != 0 || at.y != 0 || at.z != 0 ? " at " + at : "")
				+ (turned.x != 0 || turned.y != 0 || turned.z != 0 ? " turned " + turned : "")
				+ (o.GetComponent<PlayerController> () ? " wearing " + TruckMaterial.mainTexture?.name : ""));
		}
	}

	/// <summary>
	/// The GameObject constructor already adds the object to the engine. Objects created inactive
	/// get Awake and Start only once they become active in the hierarchy.
	/// </summary>
	static GameObject Obj (string name, GameObject parent = null, bool active = true, string tag = "Untagged") {
		GameObject o = new GameObject (name) { tag = tag };
		o.transform.SetParent (parent ? parent.transform : null);
		o.SetActive (active);
		return o;
	}

	/// <summary>
	/// Placeholders carry only a name. Print and the tests tell them apart by that name or by
	/// reference.
	/// </summary>
	static T Art<T> (string name) where T : UnityEngine.Object, new() => new T { name = name };

	static Text Txt (string name, GameObject parent, string text = "") {
		Text t = Obj (name, parent).AddComponent<Text> ();
		t.text = text;
		return t;
	}

	/// <summary>
	/// maxValue must be set before value, because the setter clamps to the range. With the default
	/// maximum of 1, setting 100 first would store 1.
	/// </summary>
	static Slider Bar (string name, GameObject parent, float value) {
		Slider slider = Obj (name, parent).AddComponent<Slider> ();
		slider.maxValue = 100;
		slider.value = value;
		return slider;
	}

	/// <summary>
	/// The Image is added before the Button so that button.image finds it. A null click leaves a
	/// button with no listener, as Using and CarPrice are.
	/// </summary>
	static Button Btn (string name, GameObject parent, UnityAction click) {
		GameObject o = Obj (name, parent);
		o.AddComponent<Image> ();
		Button button = o.AddComponent<Button> ();
		if (click != null) {
			button.onClick.AddListener (click);
		}
		return button;
	}

	/// <summary>Buttons that hand their own name to the handler; Back sends "BackClick".</summary>
	static Button[] Buttons (GameObject parent, Action<string> click, params string[] names) =>
		names.Select (name => Btn (name, parent, () => click (name == "Back" ? "BackClick" : name))).ToArray ();

	/// <summary>
	/// All panels sit under one Canvas root, and only the first starts active. The array order is
	/// what the managers' panel indices refer to; in the menu, for example, 5 is VehiclePanel.
	/// </summary>
	static GameObject[] Panels (params string[] names) {
		GameObject canvas = Obj ("Canvas");
		return names.Select ((name, i) => Obj (name, canvas, i == 0)).ToArray ();
	}

	static GameObject Vehicle (string name, Vector3 at) {
		GameObject vehicle = Obj (name);
		vehicle.transform.position = at;
		vehicle.AddComponent<RotationScript> ();
		return vehicle;
	}

	static void MainMenu () {
		// This builder runs at each menu load, before Wake, so every value assigned here is in
		// place when the scripts' Awake and Start run.
		MainMenuManager m = Obj ("MainMenuManager").AddComponent<MainMenuManager> ();
		m.PlayerSelectionIncluded = PlayerSelectionIncluded;
		m.GameModesIncluded = GameModesIncluded;
		m.Source = m.gameObject.AddComponent<AudioSource> ();
		m.ButtonClick = Art<AudioClip> ("ButtonClick");
		m.SoundOn = Art<Sprite> ("SoundOn");
		m.SoundOff = Art<Sprite> ("SoundOff");
		m.TotalLevels = 10;
		m.VehicleSelectionCamera = Obj ("VehicleSelectionCamera", null, false).AddComponent<Camera> ();
		GameObject[] panel = m.MenuPanels = Panels ("MainPanel", "ModesPanel", "LevelsPanel", "LoadingPanel", "QuitPanel", "VehiclePanel");

		// Index 4 of the created buttons is Sounds.
		m.SoundsBtn = Buttons (panel [0], m.MainButtonCLick, "Play", "RateUs", "Help", "Credits", "Sounds") [4];
		// Exit does not go through the manager. It shows QuitPanel and hides MainPanel directly.
		Btn ("Exit", panel [0], () => {
			panel [4].SetActive (true);
			panel [0].SetActive (false);
		});
		m.Help = Txt ("HelpBox", panel [0], "Drive the truck onto the marked spot and stay there.").gameObject;
		m.Credits = Txt ("CreditsBox", panel [0], "Made by the truck parking team.").gameObject;
		m.Help.SetActive (false);
		m.Credits.SetActive (false);

		Buttons (panel [1], m.MainButtonCLick, "Easy", "Medium", "Hard", "FreeRoam", "Back");
		// Each lambda captures its own n, so Level3 calls LevelSelection(3).
		m.Levels = Enumerable.Range (1, 10).Select (n => Btn ("Level" + n, panel [2], () => m.LevelSelection (n)).gameObject).ToArray ();
		Buttons (panel [2], m.MainButtonCLick, "Back");
		autotext typing = Obj ("LoadingText", panel [3]).AddComponent<autotext> ();
		typing.txt = typing.gameObject.AddComponent<Text> ();
		typing.typing_audio = typing.gameObject.AddComponent<AudioSource> ();
		typing.typing_audio.clip = Art<AudioClip> ("Typing");
		Buttons (panel [4], m.MainButtonCLick, "Yes", "No");

		CarSelection cars = Obj ("CarSelection").AddComponent<CarSelection> ();
		cars.Source = m.Source;
		cars.ButtonClick = m.ButtonClick;
		cars.CarIns = Obj ("CarIns").transform;
		// The three vehicles are pulled out of the scene as prefabs, so they are neither shown nor
		// updated. Browsing instantiates "(Clone)" copies of them.
		cars.selectableVehicles = new[] { "Truck1", "Truck2", "Truck3" }.Select (name => Engine.Asset (Vehicle (name, new Vector3 ()))).ToArray ();
		// Textures pair with vehicles by index.
		cars.selectedCarTexture = cars.selectableVehicles.Select (v => Art<Texture> (v.name + "Texture")).ToArray ();
		cars.CarPrices = new[] { 0, 500, 1500 };
		cars.TruckMaterial = TruckMaterial;
		// The vehicle shown before any browsing is a scene object named Truck1, not a clone, and
		// it sits one unit up.
		cars.NewVehicle = Vehicle ("Truck1", Vector3.up);
		Btn ("Left", panel [5], cars.SpawnCarLeft);
		Btn ("Right", panel [5], cars.SpawnCarRight);
		cars.BuyBtn = Btn ("BuyCar", panel [5], () => cars.CarHandlerBtn ("BuyCar")).gameObject;
		// Use and Next both send "Next" to CarHandlerBtn.
		cars.UseBtn = Btn ("Use", panel [5], () => cars.CarHandlerBtn ("Next")).gameObject;
		cars.UsingBtn = Btn ("Using", panel [5], null).gameObject;
		cars.NextBtn = Btn ("Next", panel [5], () => cars.CarHandlerBtn ("Next")).gameObject;
		cars.CarPriceBtn = Btn ("CarPrice", panel [5], null).gameObject;
		cars.CarPrice = cars.CarPriceBtn.AddComponent<Text> ();
		cars.TotalPrice = Txt ("TotalPrice", panel [5]);
		Buttons (panel [5], m.MainButtonCLick, "Back");
	}

	static void GamePlay () {
		GameManager g = Obj ("GameManager").AddComponent<GameManager> ();
		g.Source = g.gameObject.AddComponent<AudioSource> ();
		g.ButtonClick = Art<AudioClip> ("ButtonClick");
		g.BgMusic = new[] { "Music1", "Music2", "Music3" }.Select (Art<AudioClip>).ToArray ();
		g.BgSource = Obj ("BgSource").AddComponent<AudioSource> ();
		// The first track is assigned and marked playing before any script starts.
		g.BgSource.clip = g.BgMusic [0];
		g.BgSource.Play ();
		g.RCC_Main_Cam = Obj ("RCC_Main_Cam").AddComponent<Camera> ().gameObject;
		g.LerpCam = Obj ("LerpCam").AddComponent<Camera> ().gameObject;
		g.MusicPause = Art<Sprite> ("MusicPause");
		g.MusicPlay = Art<Sprite> ("MusicPlay");
		g.ESoundOn = Art<Sprite> ("ESoundOn");
		g.ESoundOff = Art<Sprite> ("ESoundOff");

		// The truck is tagged "Player" and has its own Collider, so the "touch MainPlayer ..."
		// commands pass that collider to the other side.
		GameObject truck = g.MainPlayer = Obj ("MainPlayer", null, true, "Player");
		truck.AddComponent<Collider> ();
		PlayerController player = truck.AddComponent<PlayerController> ();
		AudioSource engine = Obj ("EngineSound", truck).AddComponent<AudioSource> ();
		engine.clip = Art<AudioClip> ("Engine");
		engine.Play ();
		Obj ("Wheels", truck).AddComponent<Collider> ().gameObject.AddComponent<WheelsOnRoad> ();
		Obj ("Cargo", truck).AddComponent<Collider> ().gameObject.AddComponent<cargoScript> ();
		// Roof carries the "UltaTruck" tag, and the tests touch Cargo against it.
		Obj ("Roof", truck, true, "UltaTruck").AddComponent<Collider> ();
		Obj ("HoodCamera", truck).AddComponent<Camera> ().gameObject.AddComponent<RCCHoodCamera> ();
		Obj ("WheelCamera", truck).AddComponent<Camera> ().gameObject.AddComponent<RCCWheelCamera> ();
		GameObject map = Obj ("Map");
		player.PlayerMap = Obj ("PlayerMap", map).transform;
		player.TargetMap = Obj ("TargetMap", map).transform;
		player.Target = Obj ("Garage").transform;
		// Garage, at z = 100, is the target until a level sets another.
		player.Target.position = new Vector3 (0, 0, 100);

		// Ten end points start inactive. Point n sits at (40n, 0, 25·(n mod 4)) turned 36n
		// degrees, so Point3 is at (120, 0, 75) turned 108°, and Point4 is at (160, 0, 0).
		g.Player = Enumerable.Range (1, 10).Select (n => {
			GameObject point = Obj ("Point" + n, null, false, "End");
			point.transform.position = new Vector3 (40 * n, 0, 25 * (n % 4));
			point.transform.Rotate (0, 36 * n, 0);
			point.AddComponent<Collider> ();
			Obj ("Arrow", point).AddComponent<csRotate> ().YRotateSpeed = 2;
			return point;
		}).ToArray ();
		// These tags are what the touch commands in the tests meet: Terrain, Road and HitWall.
		Obj ("Terrain", null, true, "Terrain").AddComponent<Collider> ();
		Obj ("Road", null, true, "Road").AddComponent<Collider> ();
		Obj ("Obstacle", null, true, "HitWall").AddComponent<Collider> ();

		GameObject[] panel = g.MenuPanels = Panels ("HUD", "PausePanel", "CompletePanel", "GameOverPanel");
		g.Timer = Txt ("Timer", panel [0]);
		g.HealthTruck = Bar ("HealthTruck", panel [0], 100);
		g.ParkSlider = Bar ("ParkSlider", panel [0], 0);
		// Indices 2 and 3 are PauseMusic and PauseSounds, and they get their starting sprites
		// below.
		Button[] hud = Buttons (panel [0], g.GamePlayBtnClick, "Pause", "ChangeMusic", "PauseMusic", "PauseSounds");
		g.PauseMusic = hud [2];
		g.PauseMusic.image.sprite = g.MusicPause;
		g.EngineOff = hud [3];
		g.EngineOff.image.sprite = g.ESoundOn;
		Buttons (panel [1], g.GamePlayBtnClick, "Resume", "Restart", "Home");
		g.Score1 = Txt ("Score1", panel [2]);
		Buttons (panel [2], g.GamePlayBtnClick, "Next", "Restart", "Home");
		g.Score = Txt ("Score", panel [3]);
		Buttons (panel [3], g.GamePlayBtnClick, "Restart", "Home");
		Obj ("RCCResetScene").AddComponent<RCCResetScene> ();
	}
}
