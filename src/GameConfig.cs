/*
 * Singleton holding the current game's settings, filled from JSON by one of two setters depending
 * on the mode. The coins setter also reads the life timers and takes the multiplier from
 * "coinsPerPoint". The challenge setter reads the seed, the player role and the card image URL,
 * which LoadPlayerCardTexture then downloads in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class GameConfig : SingletonMonoBehaviour<GameConfig>
{	
	//Game Settings
	public int numberOfCards;
	public int lifes;
	public int maxLifes;
	public float timeToNextLife;
	public float timeForEachLife;
	public float scoreMultiplier;
	public int scenaryNumber;
	
	//PVP
	public bool firstPlayer;
	public int randomSeed;
	public string cardImageURL;
	public Texture playerCardTexture;
	
	public void SetConfigFromJSONCoins(SimpleJSON.JSONClass json) {
		numberOfCards = json["numberOfCards"].AsInt;
		lifes = json["numberOfLives"].AsInt;
		maxLifes = json["maxLives"].AsInt;
		timeToNextLife = json["secondsToNextLife"].AsFloat;
		timeForEachLife = json["secondsForEachLife"].AsFloat;
		scoreMultiplier = json["coinsPerPoint"].AsFloat;
		scenaryNumber = json["scenaryNumber"].AsInt;
	}
	
	public void SetConfigFromJSONChallenge(SimpleJSON.JSONClass json) 
	{
		numberOfCards = json["numberOfCards"].AsInt;
		scoreMultiplier = json["scoreMultiplier"].AsFloat;
		scenaryNumber = json["scenaryNumber"].AsInt;
		cardImageURL = json["cardImageURL"];
		randomSeed = json["randomSeed"].AsInt;
		firstPlayer = json["isChallenger"].AsBool;
		lifes = json["numberOfLives"].AsInt;
	}
	
	public void LoadPlayerCardTexture() 
	{
		StartCoroutine(_LoadPlayerCardTexture(cardImageURL));
	}
	
	private IEnumerator _LoadPlayerCardTexture(string URL)
	{
		// A null or empty URL leaves playerCardTexture unchanged.
		if(!string.IsNullOrEmpty(URL))
		{
        	WWW www = new WWW(URL);
        	yield return www;
			
			// A failed download only logs a message and keeps the previous texture.
			if (!string.IsNullOrEmpty(www.error)) {
				GameObject.Find("Logger").GetComponent<UILogger>().Log("Error de coneccion.\nRevise su coneccion a internet.");
			}
			else {
				playerCardTexture = www.texture;
				// Scene index 0 gets no notice; any other scene must contain a CardsGenerator
				// object to receive OnPlayerCardTextureLoaded.
				if (Application.loadedLevel != 0)
				{
					GameObject.Find("CardsGenerator").SendMessage("OnPlayerCardTextureLoaded");
				}
			}
    	}
	}
}
