/*
 * Places the rival's cards from positions polled through NetHelper, one poll per card until
 * deckSize runs out or the game ends. The polls are chained: ReceivePosition handles one result
 * and starts the next poll. Cards created before the rival texture arrives are kept and textured
 * when OnRivalCardTextureLoaded runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class RivalCardControl : MonoBehaviour
{
	public Transform cardPrefab;

	public int deckSize = 3;

	private bool gameFinish;

	public bool tiebreak;

	private List<Transform> cards = new List<Transform>();

	private Texture rivalCardTexture;

	private NetHelper netHelper;

	private MultiplayerScoreManager scoreManager;

	public void Awake()
	{
		this.netHelper = GameObject.Find("NetHelper").GetComponent<NetHelper>();
		this.scoreManager = GameObject.Find("ScoreManager").GetComponent<MultiplayerScoreManager>();
	}

	public void Start()
	{
		// Started on NetHelper, so the poll keeps running on that persistent object.
		this.netHelper.StartCoroutine(this.netHelper.RecivePosition(delegate(Vector3 position)
		{
			this.ReceivePosition(position);
		}));
	}

	public void ReceivePosition(Vector3 position)
	{
		// (-1,-1,-1) counts as a rival miss, (0,0,0) places nothing, and any other value spawns a
		// card there. Every result uses up one deck slot.
		if (position == -Vector3.one)
		{
			this.scoreManager.AddRivalFailScore();
		}
		else if (position != Vector3.zero)
		{
			Transform card = (Transform)Instantiate(this.cardPrefab, position, this.cardPrefab.rotation);
			if (this.rivalCardTexture != null)
			{
				card.renderer.sharedMaterial.mainTexture = this.rivalCardTexture;
			}
			else
			{
				this.cards.Add(card);
			}
		}
		this.deckSize--;
		if (!this.gameFinish && this.deckSize > 0)
		{
			this.netHelper.StartCoroutine(this.netHelper.RecivePosition(delegate(Vector3 pos)
			{
				this.ReceivePosition(pos);
			}));
		}
	}

	public void OnGameFinish()
	{
		this.gameFinish = true;
	}

	public void TiebreakCard()
	{
		// Allows exactly one more poll, for the tiebreak throw.
		this.deckSize = 1;
		this.netHelper.StartCoroutine(this.netHelper.RecivePosition(delegate(Vector3 position)
		{
			this.ReceivePosition(position);
		}));
	}

	public void OnRivalCardTextureLoaded()
	{
		this.rivalCardTexture = GameObject.Find("NetHelper").GetComponent<NetHelper>().RivalCardTexture;
		foreach (Transform card in this.cards)
		{
			card.renderer.material.mainTexture = this.rivalCardTexture;
		}
	}
}
