/*
 * Finds the Fireworks object, hides it at load and shows it when the game is won.
 */
using UnityEngine;

public class Fireworks : MonoBehaviour {
	
	private GameObject fireworks;

	// Use this for initialization
	void Awake () {
		fireworks = GameObject.Find("Fireworks");
		fireworks.SetActive(false);
	}
	
	public void OnGameWin() {
		fireworks.SetActive(true);
	}
}
