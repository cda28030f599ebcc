/*
 * Scores like the challenge version but counts coins on the Coins label, with the multiplier taken
 * from the config's coins-per-point. Finishing sends the score to the Android side. Only its
 * callback then refreshes the lives counter and shows the won screen.
 */
using UnityEngine;

public class CoinsScoreManager : ScoreManager
{	
	UINumber coinsIndicator;
	PrizeShow epShow;
	ReferenceObjectDistance reference;
	
	private const float LINEARITY = 3;
	
	int coins;

	public void Awake()
	{
		coinsIndicator = GameObject.Find("Canvas/Coins").GetComponent<UINumber>();
		epShow = GameObject.Find("Main Camera/ExtraPoints").GetComponent<PrizeShow>();
		
		reference = GameObject.Find("LevelModel/WallPositionReference").GetComponent<ReferenceObjectDistance>();
		
	}
	
	public override int AddPlayerScore(Vector3 position, int extraPoints)
	{	
		// Extras are scaled and floored apart from the positional coins; the return value excludes
		// them, so the caller sees only the positional part.
		extraPoints = Mathf.FloorToInt(1f * extraPoints * SingletonMonoBehaviour<GameConfig>.Instance.scoreMultiplier);
		
		int cCoins = Mathf.FloorToInt(1f * CalculateScore(position) * SingletonMonoBehaviour<GameConfig>.Instance.scoreMultiplier) + extraPoints;
		
		if (epShow != null && extraPoints > 0) {
			epShow.Play("+"+extraPoints.ToString());
		}
		
		coins += cCoins;
		coinsIndicator.Number = coins;
		
		return cCoins - extraPoints;
	}
	
	public override int AddPlayerScore(int score)
	{	
		score = Mathf.FloorToInt(1f * score * SingletonMonoBehaviour<GameConfig>.Instance.scoreMultiplier);
		
		if (epShow != null) {
			epShow.Play("+"+score.ToString());
		}
	
		coins += score;
		coinsIndicator.Number = coins;
		
		return score;
	}
	
	public override void PlayerFinish() 
	{	
		GameObject.Find("Canvas/HeightSlider").GetComponent<UIHeightIndicator>().Hide();
		
		// Delayed 3.5 s by method name, so renaming SendScore breaks this Invoke.
		Invoke("SendScore", 3.5f);
	}

	public override void PlayerFinishNow()
	{
		GameObject.Find("Canvas/HeightSlider").GetComponent<UIHeightIndicator>().Hide();	
		SendScore();
	}
	
	void SendScore()
	{
		SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
		// The score comes from the object named ScoreManager, which gives this coin total only
		// when that object holds this component.
		json["score"].AsInt = GameObject.Find("ScoreManager").GetComponent<ScoreManager>().GetScore();

		
		SingletonMonoBehaviour<AndroidInterface>.Instance.EndCoinsGame(json.ToString(), EndCoinsCallback);
	}
	
	public void EndCoinsCallback()
	{
		GameObject.Find("Canvas/Lifes").GetComponent<UINumber>().Number = SingletonMonoBehaviour<GameConfig>.Instance.lifes;
		GameObject.Find("Canvas").GetComponent<UIController>().ShowWonGame();
	}
	
	public override int GetScore()
	{
		return coins;
	}
	
	
	private int CalculateScore(Vector3 position)
	{
		// A zero gap yields about 1000 before scaling; gaps of 10 or more yield 0.
		int score = Mathf.FloorToInt((1f / (Mathf.Abs(reference.GetPosition() - position.z) + LINEARITY) - ((1f/(LINEARITY + 10)))) * 100 * 39); 
		if (score < 0) score = 0;
		
		return score;
		
	}
}
