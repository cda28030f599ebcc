using UnityEngine;

/// <summary>
/// Tells the player that the opponent left; its close button closes the game.
/// </summary>
public class OpponentLeavePopup : MonoBehaviour {
	public Texture texture;

	private bool showing;

	public void ShowClose () {
		showing = true;
	}

	public void OnGUI () {
		if (!showing) return;

		Rect popup = new Rect(Screen.width * 0.1f, Screen.height * 0.35f, Screen.width * 0.8f, Screen.height * 0.3f);
		GUI.DrawTexture(popup, texture);
		GUI.Label(new Rect(popup.x + 20, popup.y + 20, popup.width - 40, 40), "Your opponent left the game");

		if (GUI.Button(new Rect(popup.x + popup.width / 4, popup.y + popup.height - 80, popup.width / 2, 60), "Close")) {
			SingletonMonoBehaviour<AndroidInterface>.Instance.CloseGame();
		}
	}
}
