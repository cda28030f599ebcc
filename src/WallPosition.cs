/*
 * At startup, moves the object 0 to 2 units down its local Y, then disables itself.
 */
using UnityEngine;

public class WallPosition : MonoBehaviour {
    public void Start() {
        SetWallPosition();
        enabled = false;
    }

    public void SetWallPosition() {
        float wallPosition = Random.Range(-2f, 0f);
        transform.Translate(new Vector3(0f, wallPosition, 0f));
    }
}
