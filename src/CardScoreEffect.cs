/*
 * Floating score text that rises, grows and fades, then destroys its own object once fully
 * transparent. SetScore sets the number and picks a colour by owner and extra points.
 */
using UnityEngine;

internal class CardScoreEffect : MonoBehaviour {
    public Color playerColor;
    public Color rivalColor;

    public Color extraPointColor;

    Material material;

    public float fadeTime = 1;
    public float scaleSpeed = 1;

    public void Start() {
        material = renderer.material;
    }

    public void Update() {
        // Rises 0.2 units per second.
        transform.Translate(0, Time.deltaTime/5, 0);

        Color col = material.color;
        // With alpha starting at 1, the text disappears after fadeTime seconds.
        col.a -= Time.deltaTime/fadeTime;
        material.color = col;

        transform.localScale += Vector3.one*scaleSpeed*Time.deltaTime;

        if (material.color.a <= 0) {
            enabled = false;
            Destroy(gameObject);
        }
    }

    public void SetScore(int score, string type, bool whitExtraPoints = false) {
        gameObject.GetComponent<TextMesh>().text = score.ToString();

        // Any type other than "player" gets the rival colour; extra points only change the
        // player's colour.
        if (type == "player") {
            if (whitExtraPoints) {
                gameObject.GetComponent<TextMesh>().color = extraPointColor;
            }
            else {
                gameObject.GetComponent<TextMesh>().color = playerColor;
            }
        }
        else {
            gameObject.GetComponent<TextMesh>().color = rivalColor;
        }
    }

}
