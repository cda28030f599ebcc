/*
 * Keeps the player and rival totals for a multiplayer round and scores each landed card by its z
 * distance from a reference wall position. It also tracks the best-scoring card of either side.
 * Once both sides have thrown all their cards, a delayed CheckGameFinish picks a win, a loss or a
 * tiebreak, and a win or loss is reported to the host app as JSON.
 */
using UnityEngine;
using SimpleJSON;

public class MultiplayerScoreManager : ScoreManager {
	/// <summary>
	/// Added to the distance in CalculateScore; a larger value flattens the falloff of score with
	/// distance.
	/// </summary>
	private const float LINEARITY = 3.0f;
	
	private UINumber playerScoreUI;
	private UINumber rivalScoreUI;
	
	private int playerScore = 0;
	private bool playerThrowAllCards = false;
	
	private int rivalScore = 0;
	private bool rivalThrowAllCards = false;
	private int rivalCards = 0;
	
	private PrizeShow epShow;
	
	private ReferenceObjectDistance reference;
	
	private Vector3 bestCardPosition;
	private int bestScore;
	
	private NetHelper net;
	
	private ScoreIndicator scoreIndicator;
	
	// Use this for initialization
	public void Awake () {
		net = GameObject.Find ("NetHelper").GetComponent<NetHelper>();
		playerScoreUI = GameObject.Find ("Canvas/PlayerScore").GetComponent<UINumber>();
		rivalScoreUI = GameObject.Find ("Canvas/RivalScore").GetComponent<UINumber>();
		epShow = GameObject.Find ("Main Camera/ExtraPoints").GetComponent<PrizeShow>();
		reference = GameObject.Find("LevelModel/WallPositionReference").GetComponent<ReferenceObjectDistance>();
		scoreIndicator = GameObject.Find("ScoreIndicator").GetComponent<ScoreIndicator>();
	}
	
	public override int AddPlayerScore(Vector3 position, int extraPoints){
		int pointsBeforeRound = CalculateScore(position) + extraPoints;
		// bestScore is shared by both sides, so GetBestCardPosition returns the best card of
		// either player; on a tie the earlier card is kept.
		if(pointsBeforeRound > bestScore){
			bestScore = pointsBeforeRound;
			bestCardPosition = position;
		}
		if(epShow!=null&&extraPoints>0)
			epShow.Play("+"+extraPoints.ToString());
		playerScore += pointsBeforeRound;
		scoreIndicator.AddScore(pointsBeforeRound - extraPoints, extraPoints);
		//Update UI
		playerScoreUI.Number = playerScore;
		
		return pointsBeforeRound;
	}
	
	public override int AddPlayerFailScore(){
		scoreIndicator.AddScore(0);
		return 0;
	}
	
	public override void PlayerFinish(){
		playerThrowAllCards = true;
		// The check runs 1.5 s later and only proceeds if the rival has also finished.
		Invoke("CheckGameFinish", 1.5f);
	}
	
	public int AddRivalScore(Vector3 position, int extraPoints){
		
		int pointsBeforeRound = CalculateScore(position) + extraPoints;
		
		if(pointsBeforeRound > bestScore){
			bestScore = pointsBeforeRound;
			bestCardPosition = position;
		}
		
		rivalScore += pointsBeforeRound;
		//Update UI
		rivalScoreUI.Number = rivalScore;
		
		rivalCards++;
		
		// Scored and failed throws both count, and so does a later tiebreak throw.
		if(rivalCards >= SingletonMonoBehaviour<GameConfig>.Instance.numberOfCards){
			rivalThrowAllCards = true;
			GameObject.Find("RivalCardsManager").GetComponent<RivalCardControl>().OnGameFinish();
			Invoke("CheckGameFinish", 1.5f);
		}
		
		return pointsBeforeRound;
	}
	
	public int AddRivalFailScore(){
		rivalCards++;
		
		// rivalCards is not reset on a tiebreak, so the rival's single tiebreak throw sets the
		// flag again at once.
		if(rivalCards >= SingletonMonoBehaviour<GameConfig>.Instance.numberOfCards){
			rivalThrowAllCards = true;
			GameObject.Find("RivalCardsManager").GetComponent<RivalCardControl>().OnGameFinish();
			Invoke("CheckGameFinish", 1.5f);
		}
		
		return 0;
	}
	
	private int CalculateScore(Vector3 position){
		// With distance d = |reference - z|, the score is floor((1/(d+3) - 1/13) * 3900): d = 0
		// gives 1000, d = 2 gives about 480, and d = 10 gives 0. Beyond 10 the result is negative
		// and is clamped below.
		int score = Mathf.FloorToInt((1.0f/( Mathf.Abs( reference.GetPosition() - position.z ) + LINEARITY) - 1.0f/(10.0f + LINEARITY)) * 100.0f * 39.0f);
		if(score < 0) score = 0;
		
		return score;
	}
	
	private void CheckGameFinish(){
		// Does nothing if either side is unfinished or the indicator is still showing scores;
		// nothing here schedules another check.
		if(playerThrowAllCards && rivalThrowAllCards && scoreIndicator.AllScoresShowed()){
			// Cancels the other pending check, so a result is decided only once.
			CancelInvoke();
			if( playerScore > rivalScore ){
				GameFinish(true);
			}
			else if( playerScore < rivalScore ){
				GameFinish(false);
			}
			else{
				//Tiebreak
				playerThrowAllCards = false;
				rivalThrowAllCards = false;
				scoreIndicator.SetTiebreak();
				GameObject.Find("CardsGenerator").GetComponent<MultiplayerCardsGenerator>().TiebreakCard();
				GameObject.Find("RivalCardsManager").GetComponent<RivalCardControl>().TiebreakCard();
			}
		}
	}
	
	private void GameFinish(bool win){
		// errorCode 0 and the session identifiers go to the host app along with the win flag.
		JSONClass jsonCredentials = new JSONClass();
		jsonCredentials["gameSessionId"] = net.GameSessionId;
		jsonCredentials["clientHash"] = net.ClientHash;
		jsonCredentials["errorCode"] = new JSONData(0);
		jsonCredentials["displayMsg"] = "No message";
		scoreIndicator.ShowFinalScore();
		if(win){
			Camera.main.gameObject.SendMessage("OnGameWin");
			jsonCredentials["winGame"] = new JSONData(true);
		}
		else{
			Camera.main.gameObject.SendMessage("OnGameLose");
			jsonCredentials["winGame"] = new JSONData(false);
		}
		SingletonMonoBehaviour<AndroidInterface>.Instance.EndGame(jsonCredentials.ToString());
	}
	
	public Vector3 GetBestCardPosition(){
		return bestCardPosition;
	}
	
}
