using UnityEngine;

/// <summary>
/// Hood camera marker component with no behaviour of its own.
/// </summary>
public class RCCHoodCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
