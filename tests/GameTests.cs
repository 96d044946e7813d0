using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Plays the host's scenes with its own commands; each test has a PlayerPrefs file of its own.</summary>
public abstract class Play {
	/// <summary>
	/// xUnit creates a new instance for each test. The new file name makes PlayerPrefs reload as
	/// empty, and the captured output lets tests check printed lines.
	/// </summary>
	protected readonly StringWriter Output = new StringWriter ();

	protected Play () {
		Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".prefs"));
		Console.SetOut (Output);
	}

	/// <summary>
	/// Commands run in order, and each one runs the frames described in Program.Run.
	/// </summary>
	protected static void Do (params string[] commands) {
		foreach (string command in commands) {
			Program.Run (command);
		}
	}

	/// <summary>
	/// These are the indices of the panels active themselves. Comparing with {i} checks that
	/// exactly that one panel is shown.
	/// </summary>
	protected static int[] Active (GameObject[] panels) => Enumerable.Range (0, panels.Length).Where (i => panels [i].activeSelf).ToArray ();
	protected static GameObject[] Menu => MainMenuManager.Instance.MenuPanels;
	protected static GameObject[] Game => GameManager.Instance.MenuPanels;
	protected static string Scene => SceneManager.GetActiveScene ().name;
	protected static bool[] Unlocked => MainMenuManager.Instance.Levels.Select (l => l.GetComponent<Button> ().interactable).ToArray ();
	/// <summary>
	/// The selection script has no static instance, so it is found among the active scene's roots
	/// by name.
	/// </summary>
	protected static CarSelection Cars => SceneManager.GetActiveScene ().GetRootGameObjects ().Single (o => o.name == "CarSelection").GetComponent<CarSelection> ();

	/// <summary>
	/// The route is Play to the vehicle panel, Next to the modes, the mode to its levels, then the
	/// level. "wait 4" covers the loading screen until GamePlay is built. This needs the default
	/// menu layout and an unlocked level.
	/// </summary>
	protected static void Start (string mode, int level) {
		Program.Boot ();
		Do ("click Play", "click Next", "click " + mode, "click Level" + level, "wait 4");
	}

	/// <summary>The saved "Sound" setting, the listener and the Sounds button's sprite all say on or off.</summary>
	protected static void SoundIs (bool off) {
		// A saved 1 means sound off.
		Assert.Equal (off ? 1 : 0, PlayerPrefs.GetInt ("Sound"));
		Assert.Equal (off, AudioListener.pause);
		Assert.Same (off ? MainMenuManager.Instance.SoundOff : MainMenuManager.Instance.SoundOn, MainMenuManager.Instance.SoundsBtn.image.sprite);
	}

	/// <summary>Parks on the target until the complete panel shows.</summary>
	protected static void Win () =>
		Do ("touch MainPlayer " + GameManager.Instance.Player [MainMenuManager.CurrentLevel % 10].name, "wait 5", "wait 2.5");
}

public class MenuTests : Play {
	[Fact]
	public void FirstLaunchShowsTheMainPanelUnlocksOneLevelAModeAndAppliesTheSavedSound () {
		// The setting is saved before Boot so that the menu applies it at startup.
		PlayerPrefs.SetInt ("Sound", 1);
		Program.Boot ();
		Assert.Equal (new[] { 0 }, Active (Menu));
		Assert.All (new[] { "Easy", "Medium", "Hard" }, mode => Assert.Equal (1, PlayerPrefs.GetInt (mode + "LevelsCompleted")));
		SoundIs (true);
	}

	[Fact]
	public void PlayNextBackEscapeAndTheQuitDialogMoveBetweenPanels () {
		Program.Boot ();
		Do ("click Play");
		Assert.Equal (new[] { 5 }, Active (Menu));
		Assert.True (MainMenuManager.Instance.VehicleSelectionCamera.gameObject.activeSelf);
		Do ("click Next", "click Easy");
		Assert.Equal (new[] { 2 }, Active (Menu));
		Do ("key Escape");
		Assert.Equal (new[] { 1 }, Active (Menu));
		Do ("click Back");
		Assert.Equal (new[] { 5 }, Active (Menu));
		Do ("key Escape", "click Exit", "click No");
		Assert.Equal (new[] { 0 }, Active (Menu));
		Assert.False (MainMenuManager.Instance.VehicleSelectionCamera.gameObject.activeSelf);
		Do ("click Exit", "click Yes");
		Assert.True (Program.Quit);
	}

	/// <summary>
	/// Each step is "command=index of the panel expected afterwards".
	/// </summary>
	[Theory]
	[InlineData ("true", "false", "click Play=5", "click Next=2", "click Back=5", "key Escape=0")]
	[InlineData ("false", "true", "click Play=1", "click Easy=2", "click Back=1", "key Escape=0")]
	[InlineData ("false", "false", "click Play=2", "click Back=0")]
	public void EachMenuLayoutStepsBackToTheMainPanelAndThenQuits (string selection, string modes, params string[] steps) {
		Program.Boot (selection, modes);
		foreach (string[] step in steps.Select (s => s.Split ('='))) {
			Do (step [0]);
			Assert.Equal (new[] { int.Parse (step [1]) }, Active (Menu));
		}
		Do ("key Escape");
		Assert.True (Program.Quit);
	}

	[Fact]
	public void HelpAndCreditsToggleAndOpeningOneClosesTheOther () {
		Program.Boot ();
		GameObject help = MainMenuManager.Instance.Help, credits = MainMenuManager.Instance.Credits;
		Do ("click Help");
		Assert.True (help.activeSelf);
		Do ("click Credits");
		Assert.True (credits.activeSelf);
		Assert.False (help.activeSelf);
		Do ("click Help");
		Assert.True (help.activeSelf);
		Assert.False (credits.activeSelf);
		Do ("click Help");
		Assert.False (help.activeSelf);
		Do ("click Credits", "click Credits");
		Assert.False (credits.activeSelf);
	}

	[Fact]
	public void SoundsFlipsTheSavedSettingTheListenerAndTheSprite () {
		Program.Boot ();
		Do ("click Sounds");
		SoundIs (true);
		Do ("click Sounds");
		SoundIs (false);
	}

	[Fact]
	public void RateUsOpensTheStorePage () {
		Program.Boot ();
		Do ("click RateUs");
		// The stub prints the address, so the captured output shows it.
		Assert.Contains ("OpenURL https://play.google.com/store/apps/details?id=com.example.app", Output.ToString ());
	}

	[Fact]
	public void LeftAndRightBrowseTheVehiclesAndStopAtTheEnds () {
		Program.Boot ();
		CarSelection cars = Cars;
		GameObject first = cars.NewVehicle;
		// Right at the first vehicle changes nothing. Left destroys the shown vehicle, so the old
		// reference turns false, and shows a clone of Truck2 with its price and texture.
		Do ("click Play", "click Right");
		Assert.Same (first, cars.NewVehicle);
		Do ("click Left");
		Assert.False (first);
		Assert.Equal ("Truck2(Clone)", cars.NewVehicle.name);
		Assert.Equal ("500", cars.CarPrice.text);
		Assert.Equal ("Truck2Texture", cars.TruckMaterial.mainTexture.name);
		Assert.True (cars.BuyBtn.activeSelf);
		Assert.False (cars.NextBtn.activeSelf);
		// Two more presses of Left stop at the last vehicle, Truck3.
		Do ("click Left", "click Left");
		Assert.Equal ("Truck3(Clone)", cars.NewVehicle.name);
		Do ("click Right", "click Right");
		Assert.Equal ("Truck1(Clone)", cars.NewVehicle.name);
		Assert.True (cars.UsingBtn.activeSelf);
		Assert.Equal ("Truck1Texture", cars.TruckMaterial.mainTexture.name);
		cars.selectedCarIndex = 2;
		// Start is called by reflection to check that it applies the texture of the selected
		// index, here Truck3's.
		typeof (CarSelection).GetMethod ("Start", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke (cars, null);
		Assert.Equal ("Truck3Texture", cars.TruckMaterial.mainTexture.name);
	}

	[Fact]
	public void BuyingTakesThePriceOffTheScoreAndUseSavesTheChoice () {
		// Buying Truck2 for 500 from 700 leaves 200.
		PlayerPrefs.SetInt ("Score", 700);
		Program.Boot ();
		Do ("click Play", "click Left", "click BuyCar");
		Assert.Equal (200, PlayerPrefs.GetInt ("Score"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Car1"));
		Assert.True (Cars.UseBtn.activeSelf);
		Do ("click Use");
		Assert.Equal (1, PlayerPrefs.GetInt ("SelectedCar"));
		Assert.Equal (new[] { 1 }, Active (Menu));
	}

	[Fact]
	public void BuyingWithoutEnoughScoreChangesNothing () {
		// At 499, one short of the 500 price, neither buying nor Use changes anything.
		PlayerPrefs.SetInt ("Score", 499);
		Program.Boot ();
		Do ("click Play", "click Left", "click BuyCar", "click Use");
		Assert.Equal (499, PlayerPrefs.GetInt ("Score"));
		Assert.False (PlayerPrefs.HasKey ("Car1"));
		Assert.True (Cars.BuyBtn.activeSelf);
		Assert.Equal (new[] { 5 }, Active (Menu));
	}

	[Fact]
	public void AModeShowsItsUnlockedLevelsAndALevelLoadsAfterTheTypedLoadingScreen () {
		// A saved 3 unlocks levels 1 to 3. Clicking Level4 finds no interactable button and runs
		// no frame.
		PlayerPrefs.SetInt ("MediumLevelsCompleted", 3);
		Program.Boot ();
		Do ("click Play", "click Next", "click Medium");
		Assert.Equal ("Medium", PlayerPrefs.GetString ("GameMode"));
		Assert.Equal (new[] { 2 }, Active (Menu));
		Assert.Equal (new[] { true, true, true, false, false, false, false, false, false, false }, Unlocked);
		Do ("click Level4", "click Level3");
		Assert.Equal (3, MainMenuManager.CurrentLevel);
		Assert.Equal (new[] { 3 }, Active (Menu));
		Do ("wait 1");
		Assert.Equal ("Hi this is ", Menu [3].GetComponentsInChildren<Text> () [0].text);
		// Counting from the Level3 click, 1 + 51 + 146 = 198 frames is 3.96 s, still in the menu.
		// Another 6 frames reach 4.08 s, and GamePlay is built within them.
		Do ("wait 2.9");
		Assert.Equal ("MainMenu", Scene);
		Do ("wait 0.1");
		Assert.Equal ("GamePlay", Scene);
	}
}

public class GamePlayTests : Play {
	[Fact]
	public void FreeRoamCountsTheTimeUpAndNothingEndsTheRun () {
		Program.Boot ();
		// In FreeRoam there is no level panel. The timer counts up: 5001 frames after the touch
		// read 01:40, and the terrain drains no health.
		Do ("click Play", "click Next", "click FreeRoam", "wait 4", "touch Wheels Terrain", "wait 100");
		Assert.Equal ("01:40", GameManager.Instance.Timer.text);
		Assert.Equal (100, GameManager.Instance.HealthTruck.value);
		Do ("touch MainPlayer Obstacle", "wait 1");
		Assert.Equal (new[] { 0 }, Active (Game));
	}

	[Fact]
	public void ALevelStartsOnItsPointWithTheNextAsTargetAndTheModesTime () {
		PlayerPrefs.SetInt ("EasyLevelsCompleted", 3);
		Start ("Easy", 3);
		GameManager g = GameManager.Instance;
		PlayerController player = g.MainPlayer.GetComponent<PlayerController> ();
		// Positions are compared as text, rounded to one decimal.
		Assert.Equal (g.Player [2].transform.position.ToString (), g.MainPlayer.transform.position.ToString ());
		Assert.True (g.Player [3].activeSelf);
		Assert.Same (g.Player [3].transform, player.Target);
		Assert.Equal (g.Player [3].transform.position.ToString (), player.TargetMap.position.ToString ());
		Assert.Equal (g.MainPlayer.transform.position.ToString (), player.PlayerMap.position.ToString ());
		Assert.Equal ("01:29", g.Timer.text);

		Start ("Hard", 1);
		Assert.Equal (new Vector3 ().ToString (), GameManager.Instance.MainPlayer.transform.position.ToString ());
		Assert.True (GameManager.Instance.Player [1].activeSelf);
		Assert.Equal ("00:44", GameManager.Instance.Timer.text);
	}

	[Fact]
	public void ParkingFillsTheSliderThenCompletesScoresAndUnlocksTheNextLevel () {
		PlayerPrefs.SetInt ("EasyLevelsCompleted", 2);
		Start ("Easy", 2);
		GameManager g = GameManager.Instance;
		// In level 2 the target is Point3. After 1 + 241 frames the slider is below full, and 11
		// more frames fill it and switch to the lerp camera.
		Do ("touch MainPlayer Point3", "wait 4.8");
		Assert.InRange (g.ParkSlider.value, 90, 99);
		Assert.False (g.LerpCam.activeSelf);
		Do ("wait 0.2");
		Assert.Equal (100, g.ParkSlider.value);
		Assert.True (g.LerpCam.activeSelf);
		Assert.False (g.RCC_Main_Cam.activeSelf);
		// The complete panel appears between 2.4 and 2.5 s after the slider fills.
		Do ("wait 2.4");
		Assert.Equal (new[] { 0 }, Active (Game));
		Do ("wait 0.1");
		Assert.Equal (new[] { 2 }, Active (Game));
		int score = PlayerPrefs.GetInt ("Score");
		// Only the range and the evenness of the score are checked, not an exact value.
		Assert.InRange (score, 200, 298);
		Assert.Equal (0, score % 2);
		Assert.Equal (score.ToString (), g.Score1.text);
		Assert.Equal (3, PlayerPrefs.GetInt ("EasyLevelsCompleted"));
		Do ("click Home", "click Play", "click Next", "click Easy");
		Assert.Equal (new[] { true, true, true, false }, Unlocked.Take (4));
	}

	[Fact]
	public void LeavingTheSpotEmptiesTheSlider () {
		Start ("Easy", 1);
		Do ("touch MainPlayer Point2", "wait 3", "leave MainPlayer Point2");
		Assert.Equal (0, GameManager.Instance.ParkSlider.value);
		Assert.False (GameManager.Instance.ParkSlider.gameObject.activeSelf);
	}

	[Fact]
	public void ReplayingAnEarlierLevelUnlocksNothing () {
		PlayerPrefs.SetInt ("EasyLevelsCompleted", 3);
		Start ("Easy", 1);
		Win ();
		Assert.Equal (new[] { 2 }, Active (Game));
		Assert.Equal (3, PlayerPrefs.GetInt ("EasyLevelsCompleted"));
	}

	[Fact]
	public void WithoutModesWinningALevelUnlocksTheNextOnce () {
		Program.Boot ("true", "false");
		Do ("click Play", "click Next");
		Assert.Equal (new[] { true, false }, Unlocked.Take (2));
		Do ("click Level1", "wait 4");
		Win ();
		Do ("click Home", "click Play", "click Next");
		Assert.Equal (new[] { true, true, false }, Unlocked.Take (3));
		Do ("click Level1", "wait 4");
		Win ();
		Do ("click Home", "click Play", "click Next");
		Assert.Equal (new[] { true, true, false }, Unlocked.Take (3));
	}

	[Theory]
	[InlineData ("Easy", 80)]
	[InlineData ("Medium", 60)]
	[InlineData ("Hard", 20)]
	public void TerrainDrainsHealthAtTheModesRate (string mode, float health) {
		Start (mode, 1);
		// Contact lasts from the touch frame through the 200 frames of the wait, about 4 s. The
		// expected values amount to 5, 10 and 20 health per second, with half a point of slack.
		Do ("touch Wheels Terrain", "wait 3.98", "leave Wheels Terrain", "wait 2");
		Assert.InRange (GameManager.Instance.HealthTruck.value, health - 0.5, health);
	}

	[Theory]
	[InlineData ("wait 43.8", "wait 0.2")]
	[InlineData ("touch MainPlayer Obstacle")]
	[InlineData ("touch Cargo Road")]
	[InlineData ("touch Cargo Roof")]
	public void EachWayOfLosingShowsTheGameOverPanelWithTheScore (string command, string timeOut = null) {
		PlayerPrefs.SetInt ("Score", 321);
		Start ("Hard", 1);
		Do (command);
		if (timeOut != null) {
			Assert.Equal (new[] { 0 }, Active (Game));
			Do (timeOut);
		}
		Assert.Equal (new[] { 3 }, Active (Game));
		Assert.Equal ("321", GameManager.Instance.Score.text);
	}

	[Fact]
	public void AWonLevelScoresAndUnlocksOnceAndStaysWon () {
		Start ("Easy", 1);
		Win ();
		int score = PlayerPrefs.GetInt ("Score");
		// Once the level is won, later crashes and hits change neither the panel nor the saved
		// values.
		Do ("wait 1", "touch Cargo Road", "touch MainPlayer Obstacle", "wait 1");
		Assert.Equal (new[] { 2 }, Active (Game));
		Assert.Equal (score, PlayerPrefs.GetInt ("Score"));
		Assert.Equal (2, PlayerPrefs.GetInt ("EasyLevelsCompleted"));
	}

	[Fact]
	public void PauseResumeRestartNextAndHome () {
		PlayerPrefs.SetInt ("EasyLevelsCompleted", 10);
		Start ("Easy", 9);
		// MainPlayer has no AudioSource of its own, so the first one found is on EngineSound.
		AudioSource engine = GameManager.Instance.MainPlayer.GetComponentsInChildren<AudioSource> () [0];
		// The timer stays at 01:29 through 10 paused seconds, then drops to 01:19 after resuming.
		// Restart and Home both leave timeScale at 1.
		Do ("click Pause", "wait 10");
		Assert.Equal (new[] { 1 }, Active (Game));
		Assert.True (engine.mute);
		Assert.Equal ("01:29", GameManager.Instance.Timer.text);
		Do ("click Resume", "wait 10");
		Assert.Equal (new[] { 0 }, Active (Game));
		Assert.False (engine.mute);
		Assert.Equal ("01:19", GameManager.Instance.Timer.text);
		Do ("click Pause", "click Restart");
		Assert.Equal ("01:29", GameManager.Instance.Timer.text);
		Assert.Equal (1, Time.timeScale);
		Win ();
		Do ("click Next");
		// Next after level 9 starts level 10 at Player[9]. Next after level 10 returns to the
		// menu.
		Assert.Equal (10, MainMenuManager.CurrentLevel);
		Assert.Equal (GameManager.Instance.Player [9].transform.position.ToString (), GameManager.Instance.MainPlayer.transform.position.ToString ());
		Win ();
		Do ("click Next");
		Assert.Equal ("MainMenu", Scene);
		Start ("Easy", 1);
		Do ("click Pause", "click Home");
		Assert.Equal ("MainMenu", Scene);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void MusicCyclesAndPausesAndEngineSoundMutesWithTheButtonOrP () {
		Start ("Easy", 1);
		GameManager g = GameManager.Instance;
		AudioSource engine = g.MainPlayer.GetComponentsInChildren<AudioSource> () [0];
		Do ("click ChangeMusic");
		Assert.Same (g.BgMusic [1], g.BgSource.clip);
		Do ("click ChangeMusic", "click ChangeMusic");
		Assert.Same (g.BgMusic [0], g.BgSource.clip);
		Do ("click PauseMusic");
		Assert.False (g.BgSource.isPlaying);
		Assert.Same (g.MusicPlay, g.PauseMusic.image.sprite);
		Do ("click PauseMusic");
		Assert.True (g.BgSource.isPlaying);
		Do ("click PauseSounds", "key P");
		Assert.True (engine.mute);
		Do ("click PauseSounds");
		Assert.False (engine.mute);
		Do ("key P");
		Assert.True (engine.mute);
		Do ("key P");
		Assert.False (engine.mute);
	}

	[Fact]
	public void RReloadsTheSceneAndTheRotatorsTurn () {
		Program.Boot ();
		Transform vehicle = Cars.NewVehicle.transform;
		Do ("wait 1");
		// The menu vehicle turns during the 51 frames of "wait 1".
		Assert.InRange (vehicle.rotation.eulerAngles.y, 20, 20.5);
		Start ("Easy", 1);
		GameManager first = GameManager.Instance;
		Transform arrow = first.Player [1].transform.GetChild (0);
		float turned = arrow.rotation.eulerAngles.y;
		Do ("wait 1");
		// The arrow belongs to Point2, which level 1 activates as its target. It turns 2 degrees
		// per frame, so 51 frames add 102.
		Assert.Equal (turned + 51 * 2, arrow.rotation.eulerAngles.y);
		// R rebuilds GamePlay, so a new GameManager instance replaces the old one.
		Do ("key R");
		Assert.NotSame (first, GameManager.Instance);
		Assert.Equal ("GamePlay", Scene);
	}
}
