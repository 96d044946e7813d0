/*
 * Runs one gameplay session. Awake places MainPlayer at a spawn point chosen by
 * MainMenuManager.CurrentLevel. Start reads the sound and mode settings from PlayerPrefs. Each
 * frame, Update applies the mute state to the player, advances the clock, fills the park slider
 * and decides whether the mission failed or completed. Other scripts write into this object
 * through the static Instance: PlayerController sets IsParking and zeroes HealthTruck,
 * WheelsOnRoad drains HealthTruck, and cargoScript sets isMissionFailed. GameOverCheck lets only
 * one of GameOver or GameComplete run per scene load, and both nearly freeze time and show a
 * single panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	public GameObject RCC_Main_Cam,LerpCam;
	public GameObject MainPlayer;
	public GameObject[] MenuPanels,Player;
	/// <summary>
	/// Start replaces this default through TimeControl. In FreeRoam it becomes 0 and counts up
	/// instead of down.
	/// </summary>
	public float TimeLeft=20f;
	public int CoinsCount;
	float Minutes,Seconds;
	float DistanceCovered;

	public bool IsGameStarted;
	public bool IsParking;
	[HideInInspector]
	public bool isMissionCompleted,isMissionFailed;
	/// <summary>
	/// GameOverCheck and ParkCheck make their outcomes fire once. PauseAudioCheck true means the
	/// player's audio is unmuted. While EngineAudio is false, the P key cannot unmute.
	/// </summary>
	bool GameOverCheck,ParkCheck,PauseAudioCheck,EngineAudio;

	public AudioSource Source,BgSource;
	public AudioClip ButtonClick;
	public AudioClip[] BgMusic;
	public Slider HealthTruck,ParkSlider;
	public Text Timer,Score,Score1;
	public Button PauseMusic,EngineOff;

	public Sprite MusicPause,MusicPlay,ESoundOn,ESoundOff;
	public static GameManager Instance;
	void Awake(){
		
		IsParking = false;
		EngineAudio = true;
		PauseAudioCheck = true;
		RCC_Main_Cam.SetActive (true);
		LerpCam.SetActive (false);

		// For level n from 1 to 10 the index is i = n - 1. For example, level 3 spawns at
		// Player[2] in non-Hard modes and enables Player[3]. Level 10 wraps and enables Player[0].
		// In Hard, MainPlayer keeps its scene position. A level outside 1..10 matches nothing, so
		// nothing moves or activates.
		for (int i = 0; i < 10; i++) {
			if (MainMenuManager.CurrentLevel == i + 1 && PlayerPrefs.GetString ("GameMode") != "Hard") {
				MainPlayer.transform.position = Player [i].transform.position;
				MainPlayer.transform.rotation = Player [i].transform.rotation;
				if (i != 9) {
					Player [i + 1].SetActive (true);
				} else if (i == 9) {
					Player [0].SetActive (true);
				}
				break;
			} else if (MainMenuManager.CurrentLevel == i + 1 && PlayerPrefs.GetString ("GameMode") == "Hard") {
				if (i != 9) {
					Player [i + 1].SetActive (true);
				} else if (i == 9) {
					Player [0].SetActive (true);
				}
				break;
			}
		}
	}
	// Use this for initialization
	void Start () {
		
		// PlayerInt returns 0 for a missing key, so a missing or zero Sound value leaves all audio
		// playing.
		if (PlayerPrefs.GetInt ("Sound") == 0) {
			AudioListener.pause = false;
		} else {
			AudioListener.pause = true;
		}
		isMissionCompleted = false;
		isMissionFailed = false;
		IsGameStarted=true;
		CoinsCount = 0;
		// Other scripts reach this object through Instance. It is assigned here in Start, not in
		// Awake.
		Instance = this;
		GameOverCheck=true;
		ParkCheck=true;
		TimeControl ();
	}
	/// <summary>
	/// Sets the starting seconds for the mode. Any other mode string leaves TimeLeft at its
	/// inspector value.
	/// </summary>
	void TimeControl(){
		if (PlayerPrefs.GetString ("GameMode") == "FreeRoam") {
			TimeLeft = 0f;
		} else if (PlayerPrefs.GetString ("GameMode") == "Easy") {
			TimeLeft = 90f;	
		} else if (PlayerPrefs.GetString ("GameMode") == "Medium") {
			TimeLeft = 75f;	
		} else if (PlayerPrefs.GetString ("GameMode") == "Hard") {
			TimeLeft = 45f;	
		}
	}
	/// <summary>
	/// Invoke runs on scaled time, so completion is flagged 2.5 s later unless the game is paused.
	/// Update then sees the flag and calls GameComplete.
	/// </summary>
	void LerpCamera(){
		LerpCam.SetActive (true);
		RCC_Main_Cam.SetActive (false);
		Invoke ("GameCompleteCheck",2.5f);
	}
	void GameCompleteCheck(){
		isMissionCompleted = true;
	}
	// Update is called once per frame
	void Update () {
		// P toggles the player's sound only while engine audio is enabled by the PauseSounds
		// button.
		if (Input.GetKeyDown (KeyCode.P)&&EngineAudio==true) {
			PauseAudioCheck = !PauseAudioCheck;
		} 
		// Reapplies the mute state to every AudioSource under MainPlayer each frame, so GameOver
		// and the button handlers only need to flip PauseAudioCheck.
		if (PauseAudioCheck==true) {
			AudioSource[] AudioSources = MainPlayer.GetComponentsInChildren<AudioSource> ();
			foreach (AudioSource source in AudioSources) {
				source.mute = false;
			}
		} else {
			AudioSource[] AudioSources = MainPlayer.GetComponentsInChildren<AudioSource> ();
			foreach (AudioSource source in AudioSources) {
				source.mute = true;
			}
		}
		// FreeRoam only shows elapsed time and never checks parking, health or failure. For
		// example, 125.4 s gives Minutes 2 and Seconds 5, shown as "02:05".
		if (PlayerPrefs.GetString ("GameMode") == "FreeRoam") {
			TimeLeft +=  Time.deltaTime;
			Minutes = Mathf.Floor (TimeLeft / 60);
			Seconds=Mathf.Floor (TimeLeft % 60);
			Timer.text= Minutes.ToString ("00") + ":" + Seconds.ToString ("00");
		} else {
			if (IsParking) {
				ParkSlider.gameObject.SetActive (true);
				// Fills at 20 per second while PlayerController reports the truck inside the End
				// trigger, and resets to 0 on leaving. The slider clamps at maxValue, which lets
				// the equality test below succeed, and ParkCheck makes LerpCamera start only once.
				ParkSlider.value = ParkSlider.value + 20 * Time.deltaTime;
			} else {
				ParkSlider.gameObject.SetActive (false);
				ParkSlider.value = 0;
			}
			if (ParkSlider.value == ParkSlider.maxValue&&ParkCheck==true) {
				LerpCamera ();
				ParkCheck = false;
			}
			if (IsGameStarted == true) {
				// Fails once the remaining time drops to 1 s or below, not 0.
				if (TimeLeft > 1f) {
					TimeLeft -= Time.deltaTime;
					Minutes = Mathf.Floor (TimeLeft / 60);
					Seconds = Mathf.Floor (TimeLeft % 60);
					Timer.text = Minutes.ToString ("00") + ":" + Seconds.ToString ("00");
				} else {
					isMissionFailed = true;

				}
			}
			if (HealthTruck.value < 1 && isMissionCompleted == false) {
				isMissionFailed = true;
			}
			// The two outcomes exclude each other. If both flags are true, neither screen is
			// shown.
			if (isMissionFailed == true && isMissionCompleted == false&&GameOverCheck==true) {
				GameOver ();
				GameOverCheck = false;
			} else if (isMissionFailed == false && isMissionCompleted == true&&GameOverCheck==true) {
				GameComplete ();
				GameOverCheck = false;
			}
		}

	}
	/// <summary>
	/// Shows the stored Score without adding to it, sets the CallAd flag, nearly freezes time and
	/// shows only panel 3. Update keeps running, so the player's audio mutes on the next frame.
	/// </summary>
	void GameOver(){
		PlayerPrefs.SetInt ("CallAd",1);
		Time.timeScale = 0.00001f;
		PauseAudioCheck = false;
		Score.text = PlayerPrefs.GetInt ("Score").ToString ();
		for (int i = 0; i < MenuPanels.Length; i++) {
			if (i == 3) {
				MenuPanels [i].SetActive (true);
			} else {
				MenuPanels [i].SetActive (false);
			}
		}
	}
	void GameComplete(){
		PlayerPrefs.SetInt ("CallAd",1);
		// Random.Range with ints excludes the upper bound, so completing level 4 adds between 400
		// and 596.
		PlayerPrefs.SetInt ("Score", PlayerPrefs.GetInt ("Score") + MainMenuManager.CurrentLevel * Random.Range (100, 150));
		Time.timeScale = 0.00001f;
		PauseAudioCheck = false;
		Score1.text = PlayerPrefs.GetInt ("Score").ToString ();
		// A counter advances only when it is not above the level just played. For example, with
		// EasyLevelsCompleted at 3, finishing level 3 raises it to 4, while replaying level 2
		// leaves it unchanged. MainMenuManager reads these counters to unlock level buttons.
		if (PlayerPrefs.GetString ("GameMode") == "Easy" && PlayerPrefs.GetInt ("EasyLevelsCompleted") <= MainMenuManager.CurrentLevel) {
			PlayerPrefs.SetInt ("EasyLevelsCompleted", PlayerPrefs.GetInt ("EasyLevelsCompleted") + 1);
		}else if(PlayerPrefs.GetString ("GameMode") == "Medium" && PlayerPrefs.GetInt ("MediumLevelsCompleted") <= MainMenuManager.CurrentLevel){
			PlayerPrefs.SetInt ("MediumLevelsCompleted", PlayerPrefs.GetInt ("MediumLevelsCompleted") + 1);
		}else if(PlayerPrefs.GetString ("GameMode") == "Hard" && PlayerPrefs.GetInt ("HardLevelsCompleted") <= MainMenuManager.CurrentLevel){
			PlayerPrefs.SetInt ("HardLevelsCompleted", PlayerPrefs.GetInt ("HardLevelsCompleted") + 1);
		}else if(PlayerPrefs.GetString ("GameMode") == "" && PlayerPrefs.GetInt ("LevelsCompleted") <= MainMenuManager.CurrentLevel){
			PlayerPrefs.SetInt ("LevelsCompleted", PlayerPrefs.GetInt ("LevelsCompleted") + 1);
		}
		for (int i = 0; i < MenuPanels.Length; i++) {
			if (i == 2) {
				MenuPanels [i].SetActive (true);
			} else {
				MenuPanels [i].SetActive (false);
			}
		}
	}
	/// <summary>
	/// Pid is the button's string id. Every press plays the click sound first, and an unknown id
	/// does nothing else.
	/// </summary>
	public void GamePlayBtnClick(string Pid){
		Source.PlayOneShot (ButtonClick);
		if (Pid == "Pause") {
			PlayerPrefs.SetInt ("CallAd",1);
			PauseAudioCheck = false;
			// Pause shows panel 1 only and sets an even smaller time scale than the end screens.
			Time.timeScale = 0.0000001f;
			for (int i = 0; i < MenuPanels.Length; i++) {
				if (i == 1) {
					MenuPanels [i].SetActive (true);
				} else {
					MenuPanels [i].SetActive (false);
				}
			}
		} else if (Pid == "Resume") {
			// Resume restores the player's audio only if engine sound was left on, then shows
			// panel 0 only.
			if (EngineAudio == true) {
				PauseAudioCheck = true;
			}
			Time.timeScale = 1;
			for (int i = 0; i < MenuPanels.Length; i++) {
				if (i == 0) {
					MenuPanels [i].SetActive (true);
				} else {
					MenuPanels [i].SetActive (false);
				}
			}
		} else if (Pid == "Restart") {
			Time.timeScale = 1;
			// Restart reloads build index 1. Home loads index 0.
			SceneManager.LoadScene (1);
		} else if (Pid == "Home") {
			Time.timeScale = 1;
			SceneManager.LoadScene (0);
		} else if (Pid == "Next") {
			Time.timeScale = 1;
			// Next advances through levels up to 10. After level 10 it returns to scene 0 without
			// changing CurrentLevel.
			if (MainMenuManager.CurrentLevel < 10) {
				MainMenuManager.CurrentLevel += 1;
				SceneManager.LoadScene (1);
			} else {
				SceneManager.LoadScene (0);		
			}
		} else if (Pid == "ChangeMusic") {
			// Moves to the next clip in BgMusic and wraps from the last to the first. The new clip
			// plays unless the music button shows the MusicPlay sprite. If the current clip is not
			// in BgMusic, nothing changes.
			for (int i = 0; i < BgMusic.Length; i++) {
				if (BgSource.clip == BgMusic [i]&&i!=BgMusic.Length-1) {
					BgSource.clip = BgMusic [i + 1];
					if (PauseMusic.GetComponent<Image> ().sprite != MusicPlay) {
						BgSource.Play ();
					}
					break;
				}else if(BgSource.clip == BgMusic [i]&&i==BgMusic.Length-1){
					BgSource.clip =BgMusic[0];
					if (PauseMusic.GetComponent<Image> ().sprite != MusicPlay) {
						BgSource.Play ();
					}
					break;
				}
			}
		} else if (Pid == "PauseMusic") {
			// The button's sprite serves as the music state. MusicPause means music is playing.
			if (PauseMusic.GetComponent<Image> ().sprite == MusicPause) {
				BgSource.Pause ();
				PauseMusic.GetComponent<Image> ().sprite = MusicPlay;
			} else {
				BgSource.Play ();
				PauseMusic.GetComponent<Image> ().sprite = MusicPause;
			}
		} else if (Pid == "PauseSounds") {
			// Engine sound and the player's mute state toggle together, and the sprite records
			// which state is current.
			if (EngineOff.GetComponent<Image> ().sprite == ESoundOn) {
				EngineAudio = false;
				PauseAudioCheck = false;
				EngineOff.GetComponent<Image> ().sprite = ESoundOff;
			} else {
				PauseAudioCheck = true;
				EngineAudio = true;
				EngineOff.GetComponent<Image> ().sprite = ESoundOn;
			}
		}
	}
}
