/*
 * Runs a thrown card's flight as a state machine on each physics step. It waits for the throw,
 * then turns the card with velocity-based torque. If the card is too slow in the air it falls
 * erratically; if it is too fast it goes into a damped phase. It disables itself once the card
 * rests on ground.
 */
using UnityEngine;

public class CardPhysicsControl : MonoBehaviour {
	
	private enum CardState 
	{
		INIT,
		FLYING,
		OUT_OF_CONTROL,
		OVER_SPEED
	}
	
	private float randomValue;
	private CardState state = CardState.INIT;
	
	public float rotationFactor;
	public float randomFactor;
	public float outControlTorque;
	public float[] outOfControlForceRange;
	public float overSpeedForceFactor;
	
	public float minimunSpeed;
	public float maxSpeed;
	
	public float lift;
	
	// Use this for initialization
	void Start () {
		// Fixed per card, between -randomFactor and randomFactor, and added to every flight torque
		// so cards drift differently.
		randomValue = Random.Range(-1f, 1f) * randomFactor;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		
		switch (state) {
		case CardState.INIT:
			InitMoment();
			break;
		case CardState.FLYING:
			Flying();
			break;
		case CardState.OUT_OF_CONTROL:
			OutOfControl();
			break;
		case CardState.OVER_SPEED:
			OverSpeed();
			break;
		}
	}
	
	private void InitMoment() 
	{
		if (rigidbody.velocity.magnitude > 0.7f)
		{
			state = CardState.FLYING;
		}
	}
	
	private void Flying()
	{
		Vector3 velOnXZPlane = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z);
		if (velOnXZPlane.magnitude < minimunSpeed) {
			if (Physics.Raycast(transform.position, new Vector3(0,-1,0), 0.3f)) {
				this.enabled = false;
			}
			else {
				ChangeToOutOfControl();	
			}
		}
		else if (velOnXZPlane.magnitude > maxSpeed) {
			ChangeToOverSpeed();
		}
		
		
		// The torque about x follows the log of the x speed and keeps its sign: vx = 1.718 gives a
		// log of 1, so rot = rotationFactor + randomValue. It is still applied in the step where
		// the state changes.
		float rot;
		if (rigidbody.velocity.x > 0) {
			rot =  Mathf.Log(rigidbody.velocity.x + 1) * rotationFactor + randomValue;
		}
		else {
			rot = -Mathf.Log(-rigidbody.velocity.x + 1) * rotationFactor + randomValue;
		}
		rigidbody.AddTorque(new Vector3(rot, 0, 0));
	}
	
	private void ChangeToOutOfControl()
	{
		rigidbody.angularVelocity = new Vector3(0,0,0);
		rigidbody.AddTorque(Random.onUnitSphere * outControlTorque);
		state = CardState.OUT_OF_CONTROL;	
	}
	
	private void OutOfControl()
	{
		Vector3 rndForce = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
		rndForce.Normalize();
		
		rigidbody.AddForce(rndForce * Random.Range(outOfControlForceRange[0], outOfControlForceRange[1]));
		
		rigidbody.AddForce(new Vector3(0, 1, 0) * lift * Mathf.Abs(rigidbody.velocity.y));
		
		// The card counts as landed only when a layer 9 collider lies within 2 units below a point
		// 1 unit above it.
		if (Physics.Raycast(transform.position + new Vector3(0,1,0), new Vector3(0,-1,0), 2f, 1 << 9)) {
			this.enabled = false;
		}
	}
	
	private void ChangeToOverSpeed()
	{
		// Speed is divided by 3 and capped at 30: a speed of 45 becomes 15, and anything above 90
		// becomes 30.
		rigidbody.velocity = rigidbody.velocity.normalized * Mathf.Clamp(rigidbody.velocity.magnitude / 3f, 0f, 30f);
		state = CardState.OVER_SPEED;
	}
	
	private void OverSpeed()
	{
		
		Vector3 velOnXZPlane = rigidbody.velocity;
		velOnXZPlane.y =0;
		
		rigidbody.AddForce(new Vector3(0, overSpeedForceFactor * velOnXZPlane.magnitude / 6f, 0));
		rigidbody.AddForce(-rigidbody.velocity.normalized * overSpeedForceFactor);
		
		if (rigidbody.velocity.magnitude < minimunSpeed) {
			ChangeToOutOfControl();
		}
	}
}
