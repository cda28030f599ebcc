/*
 * Animates a card held before a throw. StartHoldingCard turns it from its rest rotation into a
 * held pose; it then sways along holdingVariation until StopHoldingCard snaps it to the throw
 * rotation. At each change the tutorial advances if a Tutorial object exists.
 */
using UnityEngine;

public class HoldingCardEffect : MonoBehaviour {

	private enum CardState 
	{
		WAITING,
		START,
		HOLDING,
		THROWING
	}
	
	private CardState currentState = CardState.WAITING;
	private Quaternion iniRotation;
	private Quaternion startRotation;
	
	private float rotateTime;
	
	public AnimationCurve holdingVariation;
  	
	public void Start (){
		iniRotation = transform.rotation;
		currentState = CardState.WAITING;
		this.enabled = false;
	}
	
	public void Update (){
		switch (currentState)
		{
		case CardState.WAITING:
			break;
			
		case CardState.START:
			RotateCard();
			rotateTime += Time.deltaTime * 3;
			break;
			
		case CardState.HOLDING:
			LoopCard();
			rotateTime += Time.deltaTime;
			break;
		}
  }
	
	public void StartHoldingCard()
	{
		// Only WAITING can start a hold, and only Start sets WAITING, so a card that has been
		// thrown cannot be held again.
		if (currentState != CardState.WAITING) return;
		
		currentState = CardState.START;
		rotateTime = 0;
		
		this.enabled = true;
	}

	private void RotateCard()
	{
 		// The blend is rotateTime squared, and rotateTime rises by 3 per second. Lerp clamps at 1
 		// after about 0.33 s, and the switch at 1.5 comes near 0.41 s, so the pose holds briefly.
 		transform.rotation  = Quaternion.Lerp(iniRotation, Quaternion.Euler(iniRotation.eulerAngles.x, -120f, -180f), Mathf.Pow(rotateTime, 2f));
		
		if (Mathf.Pow(rotateTime, 2f) > 1.5f) {
			rotateTime = 0;
			startRotation = transform.rotation;
			currentState = CardState.HOLDING;
			
			if (GameObject.Find("Tutorial") != null)
			{
				GameObject.Find("Tutorial").GetComponent<Tutorial>().ShowSecondStep();
			}
		}
	}
	
	private void LoopCard()
	{
		// The blend toward the sway target takes 3.5 s; pitch and yaw each move by 6 times the
		// curve, with yaw sampled a quarter unit ahead.
		transform.rotation  = Quaternion.Lerp(startRotation, Quaternion.Euler(6 * holdingVariation.Evaluate(rotateTime / 3.5f) , -110 + 6 *      holdingVariation.Evaluate(0.25f + rotateTime / 3.5f), -180f), rotateTime / 3.5f);
	}
	
	public void StopHoldingCard()
	{
		transform.rotation  = Quaternion.Euler(0, -90.0f, -180.0f);
		
		currentState = CardState.THROWING;
		this.enabled = false;
		
		if (GameObject.Find("Tutorial") != null) {
			GameObject.Find("Tutorial").GetComponent<Tutorial>().ShowThirdStep();
		}
	}
  
}
