/*
 * Counts a UI Text down to zero every frame, from 1000 seconds unless SetTime replaces it, and
 * shows the result as minutes:seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITimer : MonoBehaviour {
    private Text text;
    private float time = 1000f;

	protected void Awake() {
        text = GetComponent<Text>();
    }

	protected void Update() {
        time = Mathf.Max(0, time - Time.deltaTime);
        UpdateText();
	}

    public void SetTime(float time) {
        this.time = time;
        UpdateText();
    }

    private void UpdateText() {
        // For example, 125.7 gives 02:05; minutes are not capped at 59.
        int seconds = Mathf.FloorToInt(time) % 60;
        int minutes = Mathf.FloorToInt(time / 60f);
        text.text = string.Format ("{0:00}:{1:00}", minutes, seconds);
    }
}
