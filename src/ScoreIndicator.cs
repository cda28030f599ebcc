/*
 * Shows the card scores in three label slots and keeps the running total. AddScore fills the next
 * slot, except in a tiebreak, which reuses the middle slot, and reports whether every card has
 * been scored. ShowFinalScore collapses the three labels into the first, which shows the total.
 */
using UnityEngine;

public class ScoreIndicator : MonoBehaviour {
    int scoreQuantity;
    int actualScore;
    int totalScore;
    CardScore[] scores = new CardScore[3];

    public void Awake() {
        // Number of cards to be scored, read from the game config.
        scoreQuantity = SingletonMonoBehaviour<GameConfig>.Instance.numberOfCards;

        scores[0] = transform.Find("Score01").GetComponent<CardScore>();
        scores[1] = transform.Find("Score02").GetComponent<CardScore>();
        scores[2] = transform.Find("Score03").GetComponent<CardScore>();
        // Records each slot's start position so a tiebreak label can return there.
        foreach (CardScore cardScore in scores) cardScore.SetPosition(cardScore.transform.position);
    }

    public bool AddScore(int score, int extraPoints = 0) {
        if (GameObject.Find("CardsGenerator").GetComponent<MultiplayerCardsGenerator>().tiebreak) {
            scores[1].ShowScoreTiebreak(score, extraPoints);
            actualScore++;
            // Tiebreak scores add without their extra points, unlike the normal path below.
            totalScore += score;

            return true;
        }

        scores[actualScore].ShowScore(score, extraPoints);
        actualScore++;
        totalScore += score + extraPoints;


        if (actualScore >= scoreQuantity) {
            return true;
        }
        else {
            return false;
        }
    }

    public void ShowFinalScore() {
        scores[0].ChangeScore(totalScore);
        // The other two slots slide into the first and fade while it cross-fades to the total.
        scores[1].HideTo(scores[0].transform.position);
        scores[2].HideTo(scores[0].transform.position);
    }

    public bool AllScoresShowed() {
        if (actualScore >= scoreQuantity) {
            return true;
        }
        else {
            return false;
        }
    }

    public void SetTiebreak() {
        // Lowers the count, so AllScoresShowed turns false until one more score is added.
        actualScore--;
    }

    public int GetTotalScore() {
        return totalScore;
    }
}
