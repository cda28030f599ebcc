/*
 * Rival card that, on Start, asks ExtraPointCheck for a bonus at its position, adds the rival
 * score through MultiplayerScoreManager and shows the result.
 */
using UnityEngine;

public class RivalCard : MonoBehaviour
{
	public Transform textPrefab;

	private CardScoreEffect cse;

	private MultiplayerScoreManager score;

	private void Awake()
	{
		this.score = GameObject.Find("ScoreManager").GetComponent<MultiplayerScoreManager>();
	}

	private void Start()
	{
		this.ShowScore();
	}

	public void ShowScore()
	{
		int extra = GameObject.Find("ExtraPointCheck").GetComponent<ExtraPointCheck>().CheckExtraPoint(transform.position);
		int score = this.score.AddRivalScore(transform.position, extra);
		// The score text is spawned 0.05 units above the card, using the prefab's rotation.
		this.cse = ((Transform)Instantiate(this.textPrefab, transform.position + new Vector3(0f, 0.05f, 0f), this.textPrefab.rotation)).GetComponent<CardScoreEffect>();
		gameObject.GetComponent<CardAutoShootEffect>().ShowCard();
		this.cse.SetScore(score, "rival", false);
	}
}
