/*
 * Drives a vehicle showroom: it steps an index through selectableVehicles, swaps the displayed
 * instance at CarIns and the texture on TruckMaterial, and shows one button set: Using, Use, or
 * Buy with its price. Ownership and choice live in PlayerPrefs: "Car" plus an index set to 1 marks
 * an owned vehicle, "SelectedCar" holds the chosen index and "Score" is the currency spent on
 * purchases. Start, both spawn methods and CarHandlerBtn each end with the same button-refresh
 * loop, so a change to its rules has to be made in all four copies.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSelection : MonoBehaviour {

	//Changing Model only

	public Transform CarIns;
	/// <summary>
	/// Prefabs in display order; selectedCarTexture and CarPrices are read at the same index, so
	/// they need at least as many entries as this array, or indexing past their end throws.
	/// </summary>
	public GameObject[] selectableVehicles;
	public Texture[] selectedCarTexture;
	public Material TruckMaterial;
	/// <summary>
	/// Index of the vehicle on display; its Inspector value is the starting vehicle, which Start
	/// marks as owned.
	/// </summary>
	public int selectedCarIndex;
	bool IsLeft;
	bool IsRight;
	/// <summary>
	/// Scene instance currently shown; its name is matched against prefab names to pick the button
	/// set, and it is destroyed whenever the index moves.
	/// </summary>
	public GameObject NewVehicle;
	public int[] CarPrices;
	public GameObject CarPriceBtn;
	public Text CarPrice;
	public Text TotalPrice;
	public GameObject BuyBtn;
	public GameObject UseBtn;
	public GameObject UsingBtn;
	public GameObject NextBtn;
	public AudioSource Source;
	public AudioClip ButtonClick;

	void Start () {
		// Marks the starting vehicle as owned, so the refresh below offers Using or Use for it
		// rather than Buy.
		PlayerPrefs.SetInt("Car" + selectedCarIndex, 1);
		TruckMaterial.mainTexture = selectedCarTexture[selectedCarIndex];
		// Refresh loop: it starts at 1 and looks for the prefab whose name matches NewVehicle,
		// either as placed or with the "(Clone)" suffix Unity gives instantiated copies. Index 0
		// is settled by the check inside instead; if it is neither selected nor owned, the loop
		// falls through to the name check.
		for (int i = 1; i < selectableVehicles.Length; i++) {
			if (selectedCarIndex == 0) {
				if (PlayerPrefs.GetInt ("SelectedCar") == selectedCarIndex) {
					UsingBtn.SetActive (true);
					UseBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
					break;
				} else if (PlayerPrefs.GetInt ("Car" + selectedCarIndex) == 1) {
					UseBtn.SetActive (true);
					UsingBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
					break;
				}
			}
			// Priority is Using when already selected, then Use when owned, then Buy with the
			// price shown. Next is hidden only in the Buy case. Example: SelectedCar 0 and Car2 =
			// 1 while index 2 is shown gives Use and Next.
			if (NewVehicle.name == selectableVehicles [i].name || NewVehicle.name == selectableVehicles [i].name + ("(Clone)")) {
				if (PlayerPrefs.GetInt ("SelectedCar") == selectedCarIndex) {
					UsingBtn.SetActive (true);
					UseBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
				} else if (PlayerPrefs.GetInt ("Car" + selectedCarIndex) == 1) {
					UseBtn.SetActive (true);
					UsingBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
				} else {
					BuyBtn.SetActive (true);
					NextBtn.SetActive (false);
					UsingBtn.SetActive (false);
					UseBtn.SetActive (false);
					CarPriceBtn.SetActive (true);
				}
				break;
			}
		}
		IsLeft = true;
		IsRight = true;
	
	}

	void Update () {

		//Buying Logic
		TotalPrice.text = PlayerPrefs.GetInt ("Score").ToString ();
		CarPrice.text = CarPrices [selectedCarIndex].ToString ();
	
			if (Input.GetKeyDown(KeyCode.Space)) {

			}

	}

	public void SpawnCarLeft () {
		Source.PlayOneShot (ButtonClick);
		// Steps to the next higher index and stops at the last vehicle; at the end only the click
		// sound and the refresh run.
		if (selectedCarIndex < (selectableVehicles.Length - 1)) {
			selectedCarIndex += 1;
			TruckMaterial.mainTexture = selectedCarTexture[selectedCarIndex];
			// The old instance is destroyed before the new one is spawned one unit above CarIns.
			Destroy (NewVehicle);
		
			NewVehicle = Instantiate (selectableVehicles [selectedCarIndex], CarIns.position+ Vector3.up, CarIns.rotation);
		}
		for (int i = 1; i < selectableVehicles.Length; i++) {
			if (selectedCarIndex == 0) {
				if (PlayerPrefs.GetInt ("SelectedCar") == selectedCarIndex) {
					UsingBtn.SetActive (true);
					UseBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
					break;
				} else if (PlayerPrefs.GetInt ("Car" + selectedCarIndex) == 1) {
					UseBtn.SetActive (true);
					UsingBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
					break;
				}
			}
			if (NewVehicle.name == selectableVehicles [i].name || NewVehicle.name == selectableVehicles [i].name + ("(Clone)")) {
				if (PlayerPrefs.GetInt ("SelectedCar") == selectedCarIndex) {
					UsingBtn.SetActive (true);
					UseBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
				} else if (PlayerPrefs.GetInt ("Car" + selectedCarIndex) == 1) {
					UseBtn.SetActive (true);
					UsingBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
				} else {
					BuyBtn.SetActive (true);
					NextBtn.SetActive (false);
					UsingBtn.SetActive (false);
					UseBtn.SetActive (false);
					CarPriceBtn.SetActive (true);
				}
				break;
			}
		}
	}

	public void SpawnCarRight () {
		Source.PlayOneShot (ButtonClick);
		// Mirror of SpawnCarLeft: steps down and stops at index 0.
		if (selectedCarIndex > 0) {
			selectedCarIndex -= 1;
			TruckMaterial.mainTexture = selectedCarTexture[selectedCarIndex];
			Destroy (NewVehicle);
			NewVehicle = Instantiate (selectableVehicles [selectedCarIndex], CarIns.position + Vector3.up, CarIns.rotation);
		}
		for (int i = 1; i < selectableVehicles.Length; i++) {
			if (selectedCarIndex == 0) {
				if (PlayerPrefs.GetInt ("SelectedCar") == selectedCarIndex) {
					UsingBtn.SetActive (true);
					NextBtn.SetActive (true);
					UseBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
					break;
				} else if (PlayerPrefs.GetInt ("Car" + selectedCarIndex) == 1) {
					UseBtn.SetActive (true);
					UsingBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
					break;
				}
			}
			if (NewVehicle.name == selectableVehicles [i].name || NewVehicle.name == selectableVehicles [i].name + ("(Clone)")) {
				if (PlayerPrefs.GetInt ("SelectedCar") == selectedCarIndex) {
					UsingBtn.SetActive (true);
					UseBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
				} else if (PlayerPrefs.GetInt ("Car" + selectedCarIndex) == 1) {
					UseBtn.SetActive (true);
					UsingBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
				} else {
					BuyBtn.SetActive (true);
					NextBtn.SetActive (false);
					UsingBtn.SetActive (false);
					UseBtn.SetActive (false);
					CarPriceBtn.SetActive (true);
				}
				break;
			}
		}

	}

	public void CarHandlerBtn(string BtnString)
	{
		if (BtnString == "BuyCar") 
		{
			// The price comes from the label written in Update. Example: Score 500 and price 300
			// leave Score 200 and set "Car" plus the index to 1.
			if (PlayerPrefs.GetInt ("Score") >= int.Parse (CarPrice.text)) 
			{
				// Swaps the price display for Use at once; the refresh loop below then sets the
				// full button set.
				if (CarPriceBtn.activeSelf == true) 
				{
					CarPriceBtn.SetActive (false);
					UseBtn.SetActive (true);
				}
				PlayerPrefs.SetInt ("Score", PlayerPrefs.GetInt ("Score") - int.Parse (CarPrice.text));
				PlayerPrefs.SetInt ("Car" + selectedCarIndex, 1);
			} 
		}

		if (BtnString == "Next") {
			// Stores the shown index as the chosen vehicle before passing "Next" on to
			// MainMenuManager.
			PlayerPrefs.SetInt("SelectedCar", selectedCarIndex);
			MainMenuManager.Instance.MainButtonCLick (BtnString);
		}

		// Same refresh as in Start, so a purchase or selection shows in the buttons straight away.
		for (int i = 1; i < selectableVehicles.Length; i++) {
			if (selectedCarIndex == 0) {
				if (PlayerPrefs.GetInt ("SelectedCar") == selectedCarIndex) {
					UsingBtn.SetActive (true);
					UseBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
					break;
				} else if (PlayerPrefs.GetInt ("Car" + selectedCarIndex) == 1) {
					UseBtn.SetActive (true);
					UsingBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
					break;
				}
			}
			if (NewVehicle.name == selectableVehicles [i].name || NewVehicle.name == selectableVehicles [i].name + ("(Clone)")) {
				if (PlayerPrefs.GetInt ("SelectedCar") == selectedCarIndex) {
					UsingBtn.SetActive (true);
					UseBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
				} else if (PlayerPrefs.GetInt ("Car" + selectedCarIndex) == 1) {
					UseBtn.SetActive (true);
					UsingBtn.SetActive (false);
					BuyBtn.SetActive (false);
					NextBtn.SetActive (true);
					CarPriceBtn.SetActive (false);
				} else {
					BuyBtn.SetActive (true);
					NextBtn.SetActive (false);
					UsingBtn.SetActive (false);
					UseBtn.SetActive (false);
					CarPriceBtn.SetActive (true);
				}
				break;
			}
		}

	}
}
