/*
 * Keeps the point total for a challenge game. Each card landing adds a distance-based score plus
 * extras, both scaled by the configured multiplier, and the Points label shows the total. When the
 * player finishes, the total is sent as JSON to the Android side and the finish panel appears,
 * either after a delay or at once.
 */
using UnityEngine;

public class ChallengeScoreManager : ScoreManager
{	
	UINumber pointsIndicator;
	PrizeShow epShow;
	ReferenceObjectDistance reference;
	
	private const float LINEARITY = 3;
	
	int points;

	public void Awake()
	{
		pointsIndicator = GameObject.Find("Canvas/Points").GetComponent<UINumber>();
		epShow = GameObject.Find("Main Camera/ExtraPoints").GetComponent<PrizeShow>();
		
		reference = GameObject.Find("LevelModel/WallPositionReference").GetComponent<ReferenceObjectDistance>();
		
	}
	
	public override int AddPlayerScore(Vector3 position, int extraPoints)
	{	
		// Extras and the positional score are each scaled and floored on their own; the return
		// value leaves the extras out.
		extraPoints = Mathf.FloorToInt(1f * extraPoints * SingletonMonoBehaviour<GameConfig>.Instance.scoreMultiplier);
		
		int cPoints = Mathf.FloorToInt(1f * CalculateScore(position) * SingletonMonoBehaviour<GameConfig>.Instance.scoreMultiplier) + extraPoints;
		
		if (epShow != null && extraPoints > 0) {
			epShow.Play("+"+extraPoints.ToString());
		}
		
		points += cPoints;
		pointsIndicator.Number = points;
		
		return cPoints - extraPoints;
	}
	
	public override int AddPlayerScore(int score)
	{	
		score = Mathf.FloorToInt(1f * score * SingletonMonoBehaviour<GameConfig>.Instance.scoreMultiplier);
		
		if (epShow != null) {
			epShow.Play("+"+score.ToString());
		}
	
		points += score;
		pointsIndicator.Number = points;
		
		return score;
	}
	
	public int CalculateScore(int score)
	{	
		score = Mathf.FloorToInt(1f * score * SingletonMonoBehaviour<GameConfig>.Instance.scoreMultiplier);
		
		return score;
	}
	
	public override void PlayerFinish() 
	{	
		GameObject.Find("Canvas/HeightSlider").GetComponent<UIHeightIndicator>().Hide();

		// Invoke calls SendScore by name after 3.5 s, so renaming that method breaks this.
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
		json["score"].AsInt = GetScore();
		
		SingletonMonoBehaviour<AndroidInterface>.Instance.EndChallengeGame(json.ToString());
		
		GameObject.Find("Canvas").GetComponent<ChallengeUIController>().ShowGameFinish();
	}
	
	public override int GetScore()
	{
		return points;
	}
	
	
	private int CalculateScore(Vector3 position)
	{
		// With d as the z gap to the reference, d = 0 gives about 1000 points and d = 2 about 480;
		// from d = 10 on, the clamp makes it 0.
		int score = Mathf.FloorToInt((1f / (Mathf.Abs(reference.GetPosition() - position.z) + LINEARITY) - ((1f/(LINEARITY + 10)))) * 100 * 39); 
		if (score < 0) score = 0;
		
		return score;
		
	}

}
