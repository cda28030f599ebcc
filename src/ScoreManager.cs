/*
 * Base score manager whose virtual methods all throw NotImplementedException; a subclass must
 * override each method that its callers use.
 */
using System;
using UnityEngine;

public class ScoreManager : MonoBehaviour {
    /// <summary>
    /// Card throw scoring: it gets the card's final position and extra-point value and returns the
    /// points to display.
    /// </summary>
    public virtual int AddPlayerScore(Vector3 position, int extraPoints) {
        throw new NotImplementedException("ScoreManager:AddPlayerScore");
    }

    public virtual int AddPlayerScore(int points) {
        throw new NotImplementedException("ScoreManager:AddPlayerScore");
    }

    public virtual int AddPlayerFailScore() {
        throw new NotImplementedException("ScoreManager:AddPlayerFailScore");
    }

    public virtual void PlayerFinish() {
        throw new NotImplementedException("ScoreManager:PlayerFinish");
    }

    public virtual void PlayerFinishNow() {
        throw new NotImplementedException("ScoreManager:PlayerFinishNow");
    }

    public virtual int GetScore() {
        throw new NotImplementedException("ScoreManager:GetScore");
    }
}
