/*
 * Spins the object every frame by the per-axis speeds, in degrees per frame.
 */
using UnityEngine;

public class csRotate : MonoBehaviour {

	public float XRotateSpeed;
	public float YRotateSpeed;
	public float ZRotateSpeed;

	void Update () {
		transform.Rotate(XRotateSpeed, YRotateSpeed, ZRotateSpeed);
	}
}
