/*
 * Slides the camera sideways with the device's x tilt while keeping it aimed at one fixed point,
 * giving a parallax look; a win or a loss stops it.
 */
using UnityEngine;

public class CameraParallaxEffect : MonoBehaviour {

	private const float PARALLAX_AMPLITUDE = 0.1f;
	
	public Transform parallaxPoint;
	
	private float velocity;
	private float parallaxValue;
	private Vector3 startPosition;
	private Vector3 lookAtPosition;
	private float smoothTime = 0.2f;
	
	// Use this for initialization
	void Start () {
		startPosition = transform.position;
		// theta is the downward pitch of the forward vector in the y-z plane; its tangent times
		// the depth to parallaxPoint is how far the view line drops there.
		float theta = Mathf.Atan2(-transform.forward.y, transform.forward.z);
		float offset = Mathf.Tan(theta) * (parallaxPoint.position.z - transform.position.z);
		lookAtPosition = new Vector3(parallaxPoint.position.x, transform.position.y - offset, parallaxPoint.position.z);
		
		parallaxValue = 0.5f;
	}
	
	// Update is called once per frame
	void Update () {
		// Tilt x from -1 to 1 maps to 0 to 1, so no tilt gives 0.5, the centred position; it is
		// smoothed over 0.2 s.
		parallaxValue = Mathf.SmoothDamp(parallaxValue, (Input.acceleration.x + 1) / 2f, ref velocity, smoothTime);
		transform.position = Vector3.Lerp(startPosition + Vector3.left * PARALLAX_AMPLITUDE, startPosition + Vector3.right * PARALLAX_AMPLITUDE, parallaxValue);
		transform.LookAt(lookAtPosition);
	}
	public void OnGameWin() {
		this.enabled = false;
	}
	public void OnGameLose() {
		this.enabled = false;
	}
}
