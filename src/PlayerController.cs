using UnityEngine;

/// <summary>
/// Mirrors truck and destination positions onto map markers and reports hazards and parking to
/// GameManager.
/// </summary>
public class PlayerController : MonoBehaviour {

	public Transform PlayerMap, TargetMap, Target;

	// Use this for initialization
	void Start () {
		if (GameObject.FindWithTag ("End")) {
			Target = GameObject.FindWithTag ("End").transform;
		}
	}

	// Update is called once per frame
	void Update () {
		// Only x and z are copied so the markers keep their own height.
		Vector3 Temp = PlayerMap.position;
		Temp.x = transform.position.x;
		Temp.z = transform.position.z;
		PlayerMap.position = Temp;
		Vector3 Temp1 = TargetMap.position;
		Temp1.x = Target.position.x;
		Temp1.z = Target.position.z;
		TargetMap.position = Temp1;
	}
	void OnTriggerEnter(Collider Other){
		// Any tag containing "Hit" empties health, which makes GameManager fail the mission.
		if (Other.gameObject.tag.Contains ("Hit")) {
			GameManager.Instance.HealthTruck.value = 0;
		}
	}
	void OnTriggerStay(Collider Other){
		// Stay rather than Enter keeps IsParking true for as long as the truck overlaps the spot.
		if (Other.gameObject.tag == "End") {
			GameManager.Instance.IsParking = true;
		}
	}
	void OnTriggerExit(Collider Other){
		if (Other.gameObject.tag == "End") {
			GameManager.Instance.IsParking = false;
		}
	}
}
