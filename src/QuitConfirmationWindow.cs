/*
 * Show sets the time scale to 0 and raises a window drawn on every GUI pass. Both Yes and No hide
 * it and set the time scale back to 1, and Yes then calls QuitGame on the NetHelper.
 */
using UnityEngine;

/// <summary>
/// Asks before leaving the game; the game is paused while the window shows.
/// </summary>
public class QuitConfirmationWindow : MonoBehaviour {
	public Texture texture;
	public GUIStyle style;

	private bool showing;

	public void Show () {
		showing = true;
		Time.timeScale = 0;
	}

	public void OnGUI () {
		if (!showing) return;

		Rect window = new Rect(Screen.width * 0.1f, Screen.height * 0.35f, Screen.width * 0.8f, Screen.height * 0.3f);
		// The two buttons sit side by side with 20 px margins and a 20 px gap: an 800 px window
		// gives 370 px buttons at x+20 and x+410.
		float buttonWidth = window.width / 2 - 30;
		float buttonY = window.y + window.height - 80;
		GUI.DrawTexture(window, texture);
		GUI.Label(new Rect(window.x + 20, window.y + 20, window.width - 40, 40), "Quit the game?", style);

		if (GUI.Button(new Rect(window.x + 20, buttonY, buttonWidth, 60), "Yes", style)) {
			showing = false;
			Time.timeScale = 1;
			// This needs an active object named NetHelper that carries a NetHelper component.
			GameObject.Find("NetHelper").GetComponent<NetHelper>().QuitGame();
		}
		if (GUI.Button(new Rect(window.x + window.width / 2 + 10, buttonY, buttonWidth, 60), "No", style)) {
			showing = false;
			Time.timeScale = 1;
		}
	}
}
