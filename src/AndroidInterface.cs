/*
 * Bridges Unity and a Java activity class: outgoing methods call static Java methods on it, and
 * incoming methods take JSON strings and load them into GameConfig. The first-time coins setup and
 * the challenge setup also start the Init component on the "NetHelper" object with a mode name.
 * EndCoinsGame stores a callback that the next SetCoinsGameParameters call runs once and then
 * clears. PlayerPrefs are saved before each end call.
 */
using UnityEngine;

public class AndroidInterface : SingletonMonoBehaviour<AndroidInterface> {

	public delegate void EndGameCallback();

	private EndGameCallback endGameCallback;

	public void SendInitialCredentials () {
		AndroidJavaClass javaClass = new AndroidJavaClass("com.taltevan.docc.games.SlideUnityActivity");
		javaClass.CallStatic("sendInitialCredentials");
	}

	public void SetCoinsGameParameters (string jsonstr) {
		SimpleJSON.JSONClass json = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(jsonstr);
		SingletonMonoBehaviour<GameConfig>.Instance.SetConfigFromJSONCoins(json);

		// Clearing after the call means a later parameter update with no EndCoinsGame before it
		// runs nothing.
		if (endGameCallback != null) {
			endGameCallback();
			endGameCallback = null;
		}
	}

	public void SetCoinsGameParametersFirstTime (string jsonstr) {
		SimpleJSON.JSONClass json = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(jsonstr);
		SingletonMonoBehaviour<GameConfig>.Instance.SetConfigFromJSONCoins(json);
		// Unlike SetCoinsGameParameters, this also initializes the network helper, so only this
		// variant starts a coins session.
		GameObject.Find("NetHelper").GetComponent<Init>().Initialize("slide_coins");
	}

	public void SetChallengeGameParameters (string jsonstr) {
		SimpleJSON.JSONClass json = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(jsonstr);
		SingletonMonoBehaviour<GameConfig>.Instance.SetConfigFromJSONChallenge(json);
		GameObject.Find("NetHelper").GetComponent<Init>().Initialize("slide_challenge");
	}

	public void EndCoinsGame (string json, EndGameCallback callback) {
		AndroidJavaClass javaClass = new AndroidJavaClass("com.taltevan.docc.games.SlideUnityActivity");
		// Set before the Java call so the reply can find it. A second EndCoinsGame before
		// parameters arrive replaces the earlier callback.
		endGameCallback = callback;
		// Flushes local preferences to storage before control passes to the Java side.
		PlayerPrefs.Save();
		javaClass.CallStatic("endCoinsGame", json);
	}

	public void EndChallengeGame (string json) {
		AndroidJavaClass javaClass = new AndroidJavaClass("com.taltevan.docc.games.SlideUnityActivity");
		PlayerPrefs.Save();
		javaClass.CallStatic("endChallengeGame", json);
	}

	public void EndGame (string json) {
		AndroidJavaClass javaClass = new AndroidJavaClass("com.taltevan.docc.games.SlideUnityActivity");
		PlayerPrefs.Save();
		javaClass.CallStatic("endGame", json);
	}

	public void CloseGame () {
		AndroidJavaClass javaClass = new AndroidJavaClass("com.taltevan.docc.games.SlideUnityActivity");
		javaClass.CallStatic("closeGame");
	}
}
