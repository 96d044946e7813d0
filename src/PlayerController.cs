/*
 * Each frame, moves two minimap markers over the player and the End target, changing only x and z
 * so each marker keeps its own height. It also reports trigger contacts to GameManager.Instance:
 * any tag containing "Hit" zeroes truck health, staying in End sets IsParking, and leaving End
 * clears it.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	public Transform PlayerMap, TargetMap, Target;

	// Use this for initialization
	void Start () {
		// Looks up the End object once. If none exists, the Target set in the inspector is kept.
		if (GameObject.FindWithTag ("End")) {
			Target = GameObject.FindWithTag ("End").transform;
		}
	}

	// Update is called once per frame
	void Update () {
		Vector3 PlayerMapPosition = PlayerMap.position;
		PlayerMapPosition.x = transform.position.x;
		PlayerMapPosition.z = transform.position.z;
		PlayerMap.position = PlayerMapPosition;
		Vector3 TargetMapPosition = TargetMap.position;
		TargetMapPosition.x = Target.position.x;
		TargetMapPosition.z = Target.position.z;
		TargetMap.position = TargetMapPosition;
	}
	void OnTriggerEnter(Collider Other){
		if (Other.gameObject.tag.Contains ("Hit")) {
			GameManager.Instance.HealthTruck.value = 0;
		}
	}
	void OnTriggerStay(Collider Other){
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
