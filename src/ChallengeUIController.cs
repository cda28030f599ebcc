/*
 * At the end of a challenge, shows the panel for the player role in GameConfig, copies the
 * on-screen points into it and plays the win sound; both panels start hidden. ExitGame asks the
 * Android side to close.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeUIController : MonoBehaviour {
	
	GameObject firstPlayerPanel;
	GameObject secondPlayerPanel;
	
	protected void Awake () {
		firstPlayerPanel = transform.FindChild("FirstPlayerPanel").gameObject;
		secondPlayerPanel = transform.FindChild("SecondPlayerPanel").gameObject;
	}
	
	protected void Start () {
		firstPlayerPanel.SetActive(false);
		secondPlayerPanel.SetActive(false);
	}
	
	public void ShowGameFinish()
	{
		if (SingletonMonoBehaviour<GameConfig>.Instance.firstPlayer) {
			firstPlayerPanel.SetActive(true);
			
			// The Points text is copied as shown, so it must already hold the final total when
			// ShowGameFinish runs.
			transform.FindChild("FirstPlayerPanel/Points").GetComponent<Text>().text = transform.FindChild("Points").GetComponent<Text>().text + " pts";
		}
		else {
			secondPlayerPanel.SetActive(true);
			
			transform.FindChild("SecondPlayerPanel/Points").GetComponent<Text>().text = transform.FindChild("Points").GetComponent<Text>().text + " pts";
		}
		
		GameObject.Find("Main Camera/SoundSystem").GetComponent<SoundSystem>().PlaySound("won_game");
	}
	public void ExitGame()
	{
		SingletonMonoBehaviour<AndroidInterface>.Instance.CloseGame();
	}
}
