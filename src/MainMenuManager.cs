/*
 * Drives the main menu. It shows one of MenuPanels at a time, stores the chosen mode in
 * PlayerPrefs "GameMode" and the chosen level in the static CurrentLevel, then shows panel 3 and
 * loads the "GamePlay" scene after 4 s. Panel 0 is the start panel, and Back on it quits. Panel 5
 * is tied to VehicleSelectionCamera, and panels 1 and 2 follow one another when modes are
 * included. Level buttons are unlocked from per-mode progress counters, which this class seeds and
 * GameManager advances. The Escape key goes through the same BackClick path as the button ids.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour {

	[SerializeField]
	public GameObject[] MenuPanels;
    /// <summary>
    /// Static, so it survives scene loads. GameManager reads it to pick the spawn point and to
    /// advance levels.
    /// </summary>
    public static int CurrentLevel;
	public GameObject[] Levels;
	public GameObject Credits,Help;
	public Camera VehicleSelectionCamera;
	public Sprite SoundOn,SoundOff;
	public Button SoundsBtn;
	public int TotalLevels;
	public AudioSource Source;
	public AudioClip ButtonClick;
	public bool PlayerSelectionIncluded, GameModesIncluded;
	public static MainMenuManager Instance;

	// Use this for initialization
	void Start () {
		// Seeds every counter to 1 on first run, so level buttons from index 1 up stay locked
		// until progress is made.
		if (!PlayerPrefs.HasKey ("EasyLevelsCompleted")) {
			PlayerPrefs.SetInt ("EasyLevelsCompleted", 1);
		}
		if (!PlayerPrefs.HasKey ("MediumLevelsCompleted")) {
			PlayerPrefs.SetInt ("MediumLevelsCompleted", 1);
		}
		if (!PlayerPrefs.HasKey ("HardLevelsCompleted")) {
			PlayerPrefs.SetInt ("HardLevelsCompleted", 1);
		}
		if (!PlayerPrefs.HasKey ("LevelsCompleted")) {
			PlayerPrefs.SetInt ("LevelsCompleted", 1);
		}
		// A Sound value of 0 means on. The same setting is read again by GameManager in the
		// gameplay scene.
		if (PlayerPrefs.GetInt ("Sound") == 0) {
			AudioListener.pause = false;
			SoundsBtn.image.sprite = SoundOn;
		} else {
			AudioListener.pause = true;
			SoundsBtn.image.sprite = SoundOff;
		}
		// Keeps the screen from sleeping while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Instance = this;
		// Restores normal time, since the gameplay scene leaves it near zero when returning home
		// from the pause or end screens.
		Time.timeScale = 1;
		if (!GameModesIncluded) {
			// Button i from index 1 is usable only when i < LevelsCompleted. For example, a value
			// of 3 enables indices 1 and 2. Index 0 is not touched here.
			for (int i = 1; i < TotalLevels; i++) {
				if (i < PlayerPrefs.GetInt ("LevelsCompleted")) {
					Levels [i].GetComponent<Button> ().interactable = true;
				} else {
					Levels [i].GetComponent<Button> ().interactable = false;
				}
			}
		}
		for (int i = 0; i < MenuPanels.Length; i++) {
			if (i == 0) {
				MenuPanels [i].SetActive (true);
			} else {
				MenuPanels [i].SetActive (false);
			}
		}
	}
	void Update(){

		// The vehicle camera follows panel 5's visibility. It is switched only when the two
		// disagree.
		if (MenuPanels [5].activeSelf == true && VehicleSelectionCamera.gameObject.activeSelf==false) {
			VehicleSelectionCamera.gameObject.SetActive (true);
		} else if (MenuPanels [5].activeSelf == false && VehicleSelectionCamera.gameObject.activeSelf==true) {
			VehicleSelectionCamera.gameObject.SetActive (false);
		}
		if (Input.GetKeyDown (KeyCode.Escape)) {
			MainButtonCLick("BackClick");
		}
	}
	public void MainButtonCLick(string Pid){
		Source.PlayOneShot (ButtonClick);
		// Play opens panel 5 if vehicle selection is included, otherwise panel 1 if modes are
		// included, otherwise panel 2.
		if (Pid == "Play") {
			if (PlayerSelectionIncluded) {
				for (int i = 0; i < MenuPanels.Length; i++) {
					if (i == 5) {
						MenuPanels [i].SetActive (true);
					} else {
						MenuPanels [i].SetActive (false);
					}
				}
			} else {
				if (GameModesIncluded) {
					for (int i = 0; i < MenuPanels.Length; i++) {
						if (i == 1) {
							MenuPanels [i].SetActive (true);
						} else {
							MenuPanels [i].SetActive (false);
						}
					}
				} else {
					for (int i = 0; i < MenuPanels.Length; i++) {
						if (i == 2) {
							MenuPanels [i].SetActive (true);
						} else {
							MenuPanels [i].SetActive (false);
						}
					}
				}
			}
		} else if (Pid == "RateUs") {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.app");
		} else if (Pid == "Help") {
			// Help and Credits each toggle, and opening one closes the other.
			if (!Help.activeSelf) {
				Help.SetActive (true);
				Credits.SetActive (false);
			} else {
				Help.SetActive (false);			
			}
		} else if (Pid == "Credits") {
			if (!Credits.activeSelf) {
				Credits.SetActive (true);
				Help.SetActive (false);
			} else {
				Credits.SetActive (false);			
			}
		} else if (Pid == "Sounds") {
			// Flips and saves the sound setting. AudioListener.pause silences all audio at once.
			if (PlayerPrefs.GetInt ("Sound") == 0) {
				PlayerPrefs.SetInt ("Sound", 1);
				AudioListener.pause = true;
				SoundsBtn.image.sprite = SoundOff;
			} else {
				PlayerPrefs.SetInt ("Sound", 0);
				AudioListener.pause = false;
				SoundsBtn.image.sprite = SoundOn;
			}
		} else if (Pid == "Yes") {
			Application.Quit ();
		} else if (Pid == "No") {
			for (int i = 0; i < MenuPanels.Length; i++) {
				if (i == 0) {
					MenuPanels [i].SetActive (true);
				} else {
					MenuPanels [i].SetActive (false);
				}
			}
		} else if (Pid == "Next") {
			// Next follows the same choice as Play without vehicle selection: panel 1 with modes,
			// panel 2 without.
			if (GameModesIncluded) {
				for (int i = 0; i < MenuPanels.Length; i++) {
					if (i == 1) {
						MenuPanels [i].SetActive (true);
					} else {
						MenuPanels [i].SetActive (false);
					}
				}
			}else{
				for (int i = 0; i < MenuPanels.Length; i++) {
					if (i == 2) {
						MenuPanels [i].SetActive (true);
					} else {
						MenuPanels [i].SetActive (false);
					}
				}			
			}
		} else if (Pid == "FreeRoam") {
			// FreeRoam skips level selection, so CurrentLevel keeps whatever value it last had.
			PlayerPrefs.SetString ("GameMode","FreeRoam");
			LoadingScreen ();
		}else if (Pid == "Easy") {
			// Hides the first active panel and shows the one after it, for example mode panel 1 to
			// level panel 2. It then unlocks buttons with the same i < counter rule as Start and
			// saves the mode.
			for (int i = 0; i < MenuPanels.Length; i++) {
				if (MenuPanels [i].activeSelf) {
					MenuPanels [i].SetActive (false);
					MenuPanels [i + 1].SetActive (true);
					break;
				}
			}
			for (int i = 1; i < TotalLevels; i++) {
				if (i < PlayerPrefs.GetInt ("EasyLevelsCompleted")) {
					Levels [i].GetComponent<Button> ().interactable = true;
				} else {
					Levels [i].GetComponent<Button> ().interactable = false;
				}
			}
			PlayerPrefs.SetString ("GameMode","Easy");
		} else if (Pid == "Medium") {
			for (int i = 0; i < MenuPanels.Length; i++) {
				if (MenuPanels [i].activeSelf) {
					MenuPanels [i].SetActive (false);
					MenuPanels [i + 1].SetActive (true);
					break;
				}
			}
			for (int i = 1; i < TotalLevels; i++) {
				if (i < PlayerPrefs.GetInt ("MediumLevelsCompleted")) {
					Levels [i].GetComponent<Button> ().interactable = true;
				} else {
					Levels [i].GetComponent<Button> ().interactable = false;
				}
			}
			PlayerPrefs.SetString ("GameMode","Medium");
		} else if (Pid == "Hard") {
			for (int i = 0; i < MenuPanels.Length; i++) {
				if (MenuPanels [i].activeSelf) {
					MenuPanels [i].SetActive (false);
					MenuPanels [i + 1].SetActive (true);
					break;
				}
			}
			for (int i = 1; i < TotalLevels; i++) {
				if (i < PlayerPrefs.GetInt ("HardLevelsCompleted")) {
					Levels [i].GetComponent<Button> ().interactable = true;
				} else {
					Levels [i].GetComponent<Button> ().interactable = false;
				}
			}
			PlayerPrefs.SetString ("GameMode","Hard");
		} else if (Pid == "BackClick") {

			// With vehicle selection, Back steps 1→5, 2→1 (or 2→5 without modes), 4→0 and 5→0.
			if (PlayerSelectionIncluded) {
				if (GameModesIncluded) {
					if (MenuPanels [1].activeSelf) {
						MenuPanels [5].SetActive (true);
						MenuPanels [1].SetActive (false);
					} else if (MenuPanels [2].activeSelf) {
						MenuPanels [1].SetActive (true);
						MenuPanels [2].SetActive (false);
					} else if (MenuPanels [0].activeSelf) {
						// Application.Quit has no effect in the editor, so panel 0 is also hidden
						// here.
						Application.Quit ();
						MenuPanels [0].SetActive (false);
					} else if (MenuPanels [4].activeSelf) {
						MenuPanels [0].SetActive (true);
						MenuPanels [4].SetActive (false);
					} else if (MenuPanels [5].activeSelf) {
						MenuPanels [0].SetActive (true);
						MenuPanels [5].SetActive (false);
					}
				}else {
					if (MenuPanels [2].activeSelf) {
						MenuPanels [5].SetActive (true);
						MenuPanels [2].SetActive (false);
					} else if (MenuPanels [0].activeSelf) {
						Application.Quit ();
						MenuPanels [0].SetActive (false);
					} else if (MenuPanels [4].activeSelf) {
						MenuPanels [0].SetActive (true);
						MenuPanels [4].SetActive (false);
					} else if (MenuPanels [5].activeSelf) {
						MenuPanels [0].SetActive (true);
						MenuPanels [5].SetActive (false);
					}
				}
			} else {
				if (GameModesIncluded) {
					// Without vehicle selection but with modes, the loop steps the first active
					// panel i back to i - 1, for example 2→1 and 1→0. Panel 0 quits, panel 4
					// returns to 0, and panel 3 is never stepped back.
					for (int i = 0; i < MenuPanels.Length; i++) {
						if (MenuPanels [i].activeSelf && i != 0 && i != 3) {
							MenuPanels [i].SetActive (false);
							MenuPanels [i - 1].SetActive (true);
							break;
						} else if (MenuPanels [0].activeSelf) {
							Application.Quit ();
							MenuPanels [0].SetActive (false);
							break;
						} else if (MenuPanels [4].activeSelf) {
							MenuPanels [0].SetActive (true);
							MenuPanels [4].SetActive (false);
							break;
						}
					}
				} else {
					// Without vehicle selection or modes, panels 2 and 4 go straight to 0, and
					// panel 0 quits.
					if (MenuPanels [2].activeSelf) {
						MenuPanels [0].SetActive (true);
						MenuPanels [2].SetActive (false);
					} else if (MenuPanels [0].activeSelf) {
						Application.Quit ();
						MenuPanels [0].SetActive (false);
					} else if (MenuPanels [4].activeSelf) {
						MenuPanels [0].SetActive (true);
						MenuPanels [4].SetActive (false);
					}
				}
			}
		}
	}
	void LoadingScreen(){
		for (int i = 0; i < MenuPanels.Length; i++) {
			if(i==3)
				MenuPanels[i].SetActive(true);
			else
				MenuPanels[i].SetActive(false);
		}
		// Invoke uses scaled time, which Start has already set to 1.
		Invoke ("LoadGamePlay",4f);
	}
    /// <summary>
    /// Called by the level buttons with a level number. GameManager handles levels 1 to 10.
    /// </summary>
    public void LevelSelection(int LevelNum)
    {
        CurrentLevel = LevelNum;
        LoadingScreen();
    }
    void LoadGamePlay()
    {
		SceneManager.LoadScene ("GamePlay");
    }
}
