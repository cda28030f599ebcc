/*
 * Turns the device's accelerometer Z reading, measured against a resettable reference, into a
 * smoothed tilt angle for this object. The arrow's color moves from its starting color through
 * yellow and orange to red as the angle rises.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
	Vector3 accelerometerZeroRef = new Vector3(0, 0, -1);

	public float smoothTime = 0.5f;
	private float angle;
	private float velocity;

	private int factor = 1;
	private bool hide = false;

	public Color iniColor;

	public void Start () {
		iniColor = gameObject.renderer.material.color;

		// Pins the arrow near the bottom-left corner, at 8% of screen width and 6% of height, just
		// past the near clip plane.
		transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.08f, Screen.height * 0.06f, Camera.main.nearClipPlane + 0.15f));
	}

	public void Update() {
		float accelerometerSignal = 0;

		// With the default reference z of -1, a reading of -1 gives 0 and a reading of -0.5 gives
		// 0.5. Lerp clamps t, so the target is 39 degrees in the second case.
		accelerometerSignal = -accelerometerZeroRef.z + Input.acceleration.z;
		angle = Mathf.SmoothDamp(angle, Mathf.Lerp(0, 78, accelerometerSignal), ref velocity, smoothTime);
		transform.rotation = Quaternion.Euler(new Vector3(angle - 90, -180, 0));

		SetColor();
	}

	public void Hide() {
		gameObject.renderer.enabled = false;
	}

	public void ResetAccelerometerRefPosition() {
		// After this, the current reading produces a signal of 0.
		accelerometerZeroRef = Input.acceleration;
	}

	public void SetColor() {
		// At an angle of 57.5 the second branch gives t=0.5, halfway from yellow to orange.
		if (angle <= 50f) {
			gameObject.renderer.material.color = Color.Lerp(iniColor, Color.yellow, angle / 50f);
		} else if (angle <= 65f) {
			gameObject.renderer.material.color = Color.Lerp(Color.yellow, new Color(1, 0.5f , 0), (angle - 50f) / 15f);
		} else if (angle <= 78f) {
			gameObject.renderer.material.color = Color.Lerp(new Color(1, 0.5f , 0), Color.red, (angle - 65f) / 13f);
		}
	}
}
