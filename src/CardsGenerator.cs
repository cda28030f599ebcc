/*
 * Base for card spawners; it caches the scene's ScoreManager, and subclasses must override
 * NewCard, which throws here.
 */
using UnityEngine;

public class CardsGenerator: MonoBehaviour
{	
	protected ScoreManager scoreManager;
	
	protected void Awake()
	{
		scoreManager = GameObject.Find("ScoreManager").GetComponent<ScoreManager>();
	}
	
	public virtual void NewCard()
	{
		throw new System.NotImplementedException("CardsGenerator:NewCard");
	}
}
