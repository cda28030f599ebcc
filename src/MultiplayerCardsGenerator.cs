/*
 * Spawns the player's cards one at a time from a prefab, counting down a deck sized by GameConfig,
 * and calls the inherited scoreManager once the deck is used up. Start spawns the first card and
 * then disables the component, so each later card comes from a call to NewCard. TiebreakCard
 * spawns one extra card and sets tiebreak, so the next NewCard ends the player's turn instead of
 * spawning. The accelerometer zero reference is kept here and handed to each new card.
 */
using UnityEngine;

public  class MultiplayerCardsGenerator : CardsGenerator {
	
	public Transform cardPrefab;
	private bool gameFinish = false;
	public bool tiebreak;
	private Card card;
	private Texture playerCardTex;
	private int deckSize;
	private UINumber cardsIndicatorUI;
	
	//Reference to accelerometer 0 position
	Vector3 accelerometerZeroRef = new Vector3( 0.0f, 0.0f, -1f );
	
	protected void Awake() {
		base.Awake();
		if(GameObject.Find("Canvas/Cards")!=null)
			cardsIndicatorUI = GameObject.Find("Canvas/Cards").GetComponent<UINumber>();
	}
	
	// Use this for initialization
	public void Start () {
		deckSize = SingletonMonoBehaviour<GameConfig>.Instance.numberOfCards;
		
		if(SingletonMonoBehaviour<GameConfig>.Instance.playerCardTexture != null)
			playerCardTex = SingletonMonoBehaviour<GameConfig>.Instance.playerCardTexture;
			
		NewCard();
		enabled = false;
	}
	
	
	public void NewCard(){
		if(tiebreak){
			scoreManager.PlayerFinish();
			return;
		}
		// deckSize counts cards still to spawn: with numberOfCards 3, the first three calls leave
		// 2, 1 and 0, and the fourth takes the else branch.
		if(deckSize!=0){
			deckSize--;
			
			card = ((Transform)Instantiate(cardPrefab, cardPrefab.position, cardPrefab.rotation)).GetComponent<Card>();
			if (card!=null)
				card.ResetAccelerometerRefPosition(accelerometerZeroRef);
			
			if(playerCardTex != null)
				card.renderer.sharedMaterial.mainTexture = playerCardTex;	
				
		}else{
			// Decrementing here too drops deckSize to -1, so the indicator below shows 0 once the
			// deck is empty.
			deckSize--;
			scoreManager.PlayerFinish();
		}	
			
		// The indicator shows deckSize + 1, which counts the card now in play: 3, 2, 1, then 0
		// after the finish.
		if(cardsIndicatorUI!=null)
			cardsIndicatorUI.Number = deckSize + 1;
	}
	
	/// <summary>
	/// Uses the current device tilt as the new zero and stores it, so cards spawned later use the
	/// same reference.
	/// </summary>
	public void ResetAccelerometerRefPosition(){
		accelerometerZeroRef = Input.acceleration;
		card.ResetAccelerometerRefPosition(accelerometerZeroRef);
	}
	
	public void TiebreakCard(){
		card = ((Transform)Instantiate(cardPrefab, cardPrefab.position, cardPrefab.rotation)).GetComponent<MultiplayerCard>();
		if (card!=null)
			card.ResetAccelerometerRefPosition(accelerometerZeroRef);

		// Set after spawning, so the tiebreak card's own NewCard call reports the finish instead
		// of spawning another card.
		tiebreak = true;
	}
	
	public void OnPlayerCardTextureLoaded(){
		playerCardTex = SingletonMonoBehaviour<GameConfig>.Instance.playerCardTexture;
		if(card != null)
			card.renderer.sharedMaterial.mainTexture = playerCardTex;
	}
	
	public void FinishGame(){
		scoreManager.PlayerFinishNow();
		Destroy(card.gameObject);
	}
}
