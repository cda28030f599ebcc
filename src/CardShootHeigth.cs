/*
 * Singleton that sweeps a value between 0 and MAX_VALUE at 0.5 per second, so each sweep up or
 * down takes one second; GetValue reads the current point.
 */
using UnityEngine;

public class CardShootHeigth : SingletonMonoBehaviour<CardShootHeigth>
{	
	public const float MAX_VALUE = 0.5f;
	
	private enum State 
	{
		UP,
		DOWN
	}
	
	private float value;
	private State state = State.UP;
	
	private float TIME_TO_COMPLETE = 1;
	
	// Update is called once per frame
	void Update () {
		
		if (state == State.UP) {
			value += Time.deltaTime * TIME_TO_COMPLETE * MAX_VALUE;
			if (value > MAX_VALUE) {
				value = MAX_VALUE;
				state = State.DOWN;	
			}
		}
		else {
			value -= Time.deltaTime * TIME_TO_COMPLETE * MAX_VALUE;
			if (value < 0) {
				value = 0;
				state = State.UP;
			}
		}
	}
	
	public float GetValue() {
		return value;	
	}
}
