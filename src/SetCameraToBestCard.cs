/*
 * On win or loss, both handlers place FinalCameraPos on the z axis 3 units before the best card
 * and aim it at the card.
 */
using UnityEngine;

public class SetCameraToBestCard : MonoBehaviour {
	public void OnGameWin() {
        Vector3 bestCardPosition = GameObject.Find("ScoreManager").GetComponent<MultiplayerScoreManager>().GetBestCardPosition();

        Transform camFinalPosition = GameObject.Find("FinalCameraPos").transform;

        // x and y are set to 0 and only z follows the card; a card at z = 10 puts the camera at
        // (0, 0, 7).
        camFinalPosition.position = new Vector3(0, 0, bestCardPosition.z - 3);

        camFinalPosition.LookAt(bestCardPosition);
	}

    public void OnGameLose() {
        Vector3 bestCardPosition = GameObject.Find("ScoreManager").GetComponent<MultiplayerScoreManager>().GetBestCardPosition();

        Transform camFinalPosition = GameObject.Find("FinalCameraPos").transform;

        camFinalPosition.position = new Vector3(0, 0, bestCardPosition.z - 3);

        camFinalPosition.LookAt(bestCardPosition);
    }
}
