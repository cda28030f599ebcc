using UnityEngine;

/// <summary>
/// Countdown for the current multiplayer card; the bar's length shows the time left, and a card
/// still held when it runs out is penalised.
/// </summary>
public class TimeBar : MonoBehaviour {
	public float seconds = 10;
	public Texture texture;

	private MultiplayerCard card;
	private float timeLeft;
	private bool counting;

	public void SetCard (MultiplayerCard card) {
		this.card = card;
	}

	public void ShowTimeBar () {
		timeLeft = seconds;
		counting = true;
	}

	public void StopCounter () {
		counting = false;
	}

	public void Update () {
		if (!counting) return;

		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			StopCounter();
			card.PenalizeCard();
		}
	}

	public void OnGUI () {
		if (counting) {
			GUI.DrawTexture(new Rect(0, Screen.height - 20, Screen.width * timeLeft / seconds, 20), texture);
		}
	}
}
