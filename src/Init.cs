using UnityEngine;

public class Init : MonoBehaviour {
	
	/// <summary>
	/// Inclusive {first, last} scene build indices for each mode.
	/// </summary>
	public static int[] GT_COINS = new int [] { 1, 3 };
	public static int[] GT_CHALLENGE = new int [] { 4, 6 };
	public static int[] GT_MULTIPLAYER = new int [] { 7, 9 };
	
	public void Awake(){
		// Keeps this object alive across the level loads below.
		DontDestroyOnLoad(gameObject);
	}
	
	public void Start () {
		// Send credentials to the host app. We have to do this on start to be sure that the java part is already loaded
		SingletonMonoBehaviour<AndroidInterface>.Instance.SendInitialCredentials();
	}
	
	// Called by AndroidInterface on initial JSON response
	public void Initialize(string gametype){
		
		// Any other gametype loads no level.
		if(gametype == "slide_challenge" || gametype == "slide_multiplayer") // CHALLENGE, MULTIPLAYER
		{
			int[] range = (gametype == "slide_challenge") ? GT_CHALLENGE : GT_MULTIPLAYER;
			// We load the player's texture
			SingletonMonoBehaviour<GameConfig>.Instance.LoadPlayerCardTexture();
			
			if(SingletonMonoBehaviour<GameConfig>.Instance.scenaryNumber == 0)
				Application.LoadLevel( Random.Range(range[0], range[1] + 1) );
			else
				Application.LoadLevel( range[0] + SingletonMonoBehaviour<GameConfig>.Instance.scenaryNumber - 1 );
		}
		else if(gametype == "slide_coins") // COINS
		{
			if(SingletonMonoBehaviour<GameConfig>.Instance.scenaryNumber == 0)
				Application.LoadLevel( Random.Range(GT_COINS[0], GT_COINS[1] + 1) );
			else
				Application.LoadLevel( GT_COINS[0] + SingletonMonoBehaviour<GameConfig>.Instance.scenaryNumber - 1 );
		}
	}
	
}
