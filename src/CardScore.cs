/*
 * Animates one score label through a small state machine driven by Update. ShowScore scales the
 * label in along an animation curve, and HideTo slides it toward a point while fading it out.
 * ChangeScore fades the label out, swaps the text, then fades it back in. The component disables
 * itself once each animation ends and starts hidden, so a call to one of these methods is what
 * shows it.
 */
using UnityEngine;

public class CardScore : MonoBehaviour {
    /// <summary>
    /// Update dispatches on this; the field starts at SHOWING, but nothing runs until a method
    /// enables the component.
    /// </summary>
    private enum State { SHOWING, HIDING, CHANGING_HIDE, CHANGING_SHOW };
    private float hideAnimTime = 0.5f;
    private float changingAnimTime = 0.8f;

    private TextMesh text;
    private SoundSystem sound;
    private State state;

    private int scoreToChange;
    private int extraPointsToChange;
    private float animTime;
    private float showingAnimTime;
    private Vector3 hideMovement;

    private Vector3 iniPosition;

    public AnimationCurve showScoreAnim;

    public bool playSound;

    public void Awake() {
        text = gameObject.GetComponent<TextMesh>();
        sound = GameObject.Find("Main Camera/SoundSystem").GetComponent<SoundSystem>();
    }

    public void Start() {
        this.enabled = false;
        renderer.enabled = false;

        // Length of the show animation in seconds, taken from the time of the curve's last key.
        showingAnimTime = showScoreAnim[showScoreAnim.length-1].time;
    }

    /// <summary>
    /// Stores the start position that ShowScoreTiebreak returns to.
    /// </summary>
    public void SetPosition(Vector3 pos) {
        transform.position = pos;
        iniPosition = pos;
    }
	
	
	public void Update () {
        switch (state) {
            case State.SHOWING: { Showing(); break; }
            case State.HIDING: { Hiding(); break; }

            case State.CHANGING_HIDE: { ChangingHide(); break; }
            case State.CHANGING_SHOW: { ChangingShow(); break; }
        }
	}

    public void ShowScore(int value, int extraPoints = 0) {
        state = State.SHOWING;

        if (extraPoints == 0) {
            text.text = value.ToString();
        }
        else {
            // The TextMesh rich-text tags show extra points as a smaller yellow "+n" after the
            // score.
            text.text = value.ToString()
                + "<color=#ffd800><size=20>+" + extraPoints.ToString() + "</size></color>";
        }

        renderer.enabled = true;
        this.enabled = true;

        if (playSound) {
            sound.PlaySound("show_score");
        }
    }

    public void ShowScoreTiebreak(int value, int extraPoints = 0) {
        // A label that was hidden or cross-faded earlier may be moved and transparent, so its
        // position, alpha and timer are reset here.
        transform.position = iniPosition;

        state = State.SHOWING;

        if (extraPoints == 0) {
            text.text = value.ToString();
        }
        else {
            text.text = value.ToString()
                + "<color=#ffd800><size=20>+" + extraPoints.ToString() + "</size></color>";
        }

        renderer.enabled = true;
        this.enabled = true;

        Color col = renderer.material.color;
        col.a = 1;
        renderer.material.color = col;

        animTime = 0;

        if (playSound) {
            sound.PlaySound("show_score");
        }
    }

    public void HideTo(Vector3 position) {
        state = State.HIDING;

        // Per-second movement that reaches the target in hideAnimTime; a target 1 unit away moves
        // 2 units per second.
        hideMovement = (position - transform.position) / hideAnimTime;

        animTime = 0;

        this.enabled = true;
    }

    public void ChangeScore(int score, int extraPoints = 0) {
        state = State.CHANGING_HIDE;

        scoreToChange = score;
        extraPointsToChange = extraPoints;

        renderer.enabled = true;

        animTime = 0;
        this.enabled = true;
    }

    private void Showing() {
        animTime += Time.deltaTime/showingAnimTime;

        // animTime is normalized 0..1, so multiplying back by showingAnimTime evaluates the curve
        // in seconds.
        transform.localScale = Vector3.one * showScoreAnim.Evaluate(animTime * showingAnimTime);

        if (animTime >= 1) {
            this.enabled = false;
        }
    }

    private void Hiding() {
        animTime += Time.deltaTime/hideAnimTime;

        transform.position += hideMovement * Time.deltaTime;

        Color col = renderer.material.color;
        // Alpha goes from 1 to 0 over the 0.5 s slide.
        col.a = Mathf.Lerp(1, 0, animTime);
        renderer.material.color = col;

        if (animTime >= 1) {
            renderer.enabled = false;
            this.enabled = false;
        }
    }

    /// <summary>
    /// Drives the first half of the cross-fade.
    /// </summary>
    private void ChangingHide() {
        // With changingAnimTime 0.8, animTime rises 0.625 per second. The text swaps once animTime
        // reaches 0.5, where alpha is 0.
        animTime += 0.5f*Time.deltaTime/changingAnimTime;

        Color col = renderer.material.color;
        col.a = Mathf.Lerp(1, 0, animTime*2);
        renderer.material.color = col;

        if (animTime >= 0.5f) {
            state = State.CHANGING_SHOW;

            if (extraPointsToChange == 0) {
                text.text = scoreToChange.ToString();
            }
            else {
                text.text = scoreToChange.ToString()
                            + "<color=#ffd800><size=20>+" + extraPointsToChange.ToString() + "</size></color>";
            }
        }
    }

    /// <summary>
    /// Second half: animTime runs from 0.5 to 1 and alpha = 2 * animTime - 1, so alpha is 0.5 at
    /// 0.75. Each half lasts 0.4 s.
    /// </summary>
    private void ChangingShow() {
        animTime += 0.5f*Time.deltaTime/changingAnimTime;

        Color col = renderer.material.color;
        col.a = Mathf.Lerp(0, 1, animTime*2 - 1);
        renderer.material.color = col;

        if (animTime >= 1) {
            this.enabled = false;
        }
    }
}
