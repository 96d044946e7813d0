/*
 * Fails the mission through GameManager.Instance when this trigger meets a Road or UltaTruck
 * tagged collider, logging that collider's name.
 */
using UnityEngine;

public class cargoScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	void OnTriggerEnter(Collider Other){
		if (Other.gameObject.tag == "Road" || Other.gameObject.tag == "UltaTruck") {
			print (Other.gameObject.name);
			GameManager.Instance.isMissionFailed = true;
		}
	}
}
