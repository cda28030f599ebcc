/*
 * Base for cards that keep an accelerometer reading as their tilt zero point.
 */
using UnityEngine;

public class Card : MonoBehaviour
{
	protected Vector3 accelerometerZeroRef;
	
	public void ResetAccelerometerRefPosition(Vector3 accel)
	{
		accelerometerZeroRef = accel;
	}
}
