/*
 * Button hook that asks the shared AndroidInterface singleton to close the game.
 */
using UnityEngine;

public class ExitApp : MonoBehaviour {
    public void Exit() {
        SingletonMonoBehaviour<AndroidInterface>.Instance.CloseGame();
    }
}
