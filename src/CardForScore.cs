/*
 * Scoring target: a collision adds its score to the ScoreManager, fires the Move animation and
 * plays the coins effect if set. Further hits are then ignored for half a second.
 */
using UnityEngine;

public class CardForScore : MonoBehaviour
{
	public int score;

	public Transform cardScoreEffectPrefab;

	private ScoreManager scoreManager;

	public Animator animator;

	public ParticleSystem coins;

	public TextMesh points;

	private bool cardEnabled = true;

	protected void Awake()
	{
		this.scoreManager = GameObject.Find("ScoreManager").GetComponent<ScoreManager>();
	}

	protected void Start()
	{
		if (this.points != null)
		{
			// The label shows a plus sign followed by the value ChallengeScoreManager computes
			// from score.
			this.points.text = "+" + GameObject.Find("ScoreManager").GetComponent<ChallengeScoreManager>().CalculateScore(this.score);
		}
	}

	protected void OnCollisionEnter(Collision col)
	{
		if (!this.cardEnabled)
		{
			return;
		}
		this.scoreManager.AddPlayerScore(this.score);
		this.animator.SetTrigger("Move");
		if (this.coins != null)
		{
			this.coins.Play();
		}
		// Hits during the 0.5 second gap return early, until Invoke calls EnableCard.
		this.cardEnabled = false;
		Invoke("EnableCard", 0.5f);
	}

	private void EnableCard()
	{
		this.cardEnabled = true;
	}
}
