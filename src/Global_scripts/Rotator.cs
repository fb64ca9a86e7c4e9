using UnityEngine;

public class Rotator : MonoBehaviour {
	
	public Vector3 rotationVector = Vector3.one;
	public float speed = 1f;

	// Update is called once per frame
	private void Update () {
		// Scaling by deltaTime makes rotationVector*speed a rotation in degrees per second,
		// whatever the frame rate.
		transform.Rotate(rotationVector*speed*Time.deltaTime);
	}
}
