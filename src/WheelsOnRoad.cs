/*
 * Drains GameManager's truck health while this trigger touches Terrain-tagged colliders, at a
 * per-second rate chosen by game mode. Road contact costs nothing.
 */
using UnityEngine;
public class WheelsOnRoad : MonoBehaviour {
	float healthFactor;
	// Use this for initialization
	void Start () {
		// Hard drains 20 per second. Any other mode string leaves the factor at 0.
		if (PlayerPrefs.GetString ("GameMode") == "FreeRoam") {
			healthFactor = 0;
		} else if (PlayerPrefs.GetString ("GameMode") == "Easy") {
			healthFactor = 5f;	
		} else if (PlayerPrefs.GetString ("GameMode") == "Medium") {
			healthFactor = 10f;
		} else if (PlayerPrefs.GetString ("GameMode") == "Hard") {
			healthFactor = 20f;
		}
	}
	
	void OnTriggerStay(Collider Other){
		if (Other.gameObject.tag == "Road") {
		} else if (Other.gameObject.tag == "Terrain") {
			GameManager.Instance.HealthTruck.value -= Time.deltaTime*healthFactor;
		}
	}
}
