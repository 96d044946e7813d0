using UnityEngine;




/// <summary>
/// Spins its object about the world-up axis at 20 degrees per second.
/// </summary>
public class RotationScript : MonoBehaviour {



	// Use this for initialization

	void Start () {

		

	}

	

	// Update is called once per frame

	void Update () {

		this.transform.Rotate(Vector3.up * Time.deltaTime * 20f);

	}

}
