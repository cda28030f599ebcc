/*
 * Lets the player drag a card and throw it with a swipe whose measured speed sets the strength,
 * while the CardShootHeigth singleton sets the elevation. Update handles a single touch. A touch
 * that begins on layer 8 starts holding, Moved drags the card and keeps recent swipe speeds, and
 * Ended either cancels or calls ThrowCard. After a throw or a penalty this component disables
 * itself and the generator spawns the next card after SPAW_NEXT_CARD_TIME. Then, 2.5 s later, the
 * card is stopped and scored through ScoreManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardPlayerTraining : Card {
    public Vector3 rotSpeed;
    public float maxSpeed;
    public float SPAW_NEXT_CARD_TIME = 1.4f; //tiempo que tarda en generarse una nueva carta
    public float forceMultiplier = 0.1f;
    private Vector3 initCardPos;
    private Vector2 initTouchPos;
    /// <summary>
    /// At most the last five swipe speeds; their mean sets the throw strength.
    /// </summary>
    private Queue<float> deltas = new Queue<float>();
    public Transform textPrefab;

    public AnimationCurve verticalAccel;

    private CardsGenerator gen;
    private ScoreManager score;

    private bool holding;
    /// <summary>
    /// Set on launch or penalty, which stops drag and release handling until a new touch begins on
    /// the card.
    /// </summary>
    private bool throwing;

    private CardPhysicsControl physicsControl;

    private Vector3 smoothDampRef;

    public void Awake() {
        gen = GameObject.Find("CardsGenerator").GetComponent<CardsGenerator>();

        score = GameObject.Find("ScoreManager").GetComponent<ScoreManager>();

        initCardPos = transform.position;
        rigidbody.maxAngularVelocity = 100f;
    }

    public void Start() {
        physicsControl = gameObject.GetComponent<CardPhysicsControl>();
        physicsControl.enabled = false;
    }

	// Update is called once per frame
    private void Update() {
        if (Input.touches.Length == 1) {
            if (Input.touches[0].phase == TouchPhase.Began) {
                initTouchPos = Input.touches[0].position;

                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.touches[0].position), int.MaxValue, 1 << 8)) {
                    gameObject.GetComponent<HoldingCardEffect>().StartHoldingCard();
                    holding = true;

                    throwing = false;
                }
            }

            if (Input.touches[0].phase == TouchPhase.Moved) {
                if (!holding || throwing) {
                    return;
                }

                Vector3 mov = new Vector3(
                    Input.touches[0].position.x - initTouchPos.x,
                    0,
                    Input.touches[0].position.y - initTouchPos.y);

                if (mov.z > 50) {
                    // Forward drag past 50 px is compressed logarithmically and joins the linear
                    // part at 50. For example, 450 px becomes 50 + 200 * (log10(500) - 2) ≈ 190.
                    mov.z = (50 + 200 * (Mathf.Log10(mov.z + 50) - 2)) * Mathf.Sign(mov.z);
                }

                if (mov.z < -50) {
                    mov.z = -50;
                }

                if (Mathf.Abs(mov.x) > 100) {
                    mov.x = 100 * Mathf.Sign(mov.x);
                }

                // The offset is in pixels scaled by 0.001, so the card moves at most 0.1 sideways
                // and 0.05 back.
                transform.position = Vector3.SmoothDamp(transform.position, initCardPos + mov * 0.001f, ref smoothDampRef, 0.02f);

                // A zero deltaTime gives infinity or NaN, and those samples are skipped.
                float deltaValue = 0.01f * Input.touches[0].deltaPosition.magnitude / Input.touches[0].deltaTime;

                if (deltaValue != float.PositiveInfinity && !float.IsNaN(deltaValue)) {
                    deltas.Enqueue(deltaValue);
                }

                if (deltas.Count > 5) {
                    deltas.Dequeue();
                }
            }

            if (Input.touches[0].phase == TouchPhase.Ended) {
                if (!holding || throwing) {
                    return;
                }

                Vector2 dir = Input.touches[0].position - initTouchPos;

                // Releases under 4 px, pulled downwards or with no speed sample cancel the throw.
                // The empty-queue case also keeps ThrowCard from dividing 0 by 0.
                if (dir.magnitude < 4 || dir.y < 0 || deltas.Count == 0) {
                    deltas.Clear();

                    return;
                }

                ThrowCard(dir);
            }
        }
    }

    public void ThrowCard(Vector2 direction) {
        GameObject.Find("Main Camera/SoundSystem").GetComponent<SoundSystem>().PlaySound("throw_card");

        throwing = true;

        gameObject.GetComponent<HoldingCardEffect>().StopHoldingCard();

        gameObject.rigidbody.useGravity = true;

        Vector3 force;

        float sumDeltas = 0;

        foreach (float delta in deltas) {
            sumDeltas += delta;
        }

        // For example, samples 20, 30 and 40 average 30, which with forceMultiplier 0.1 gives a
        // launch speed of 3 before the curve.
        sumDeltas /= deltas.Count;

        float heightValue = SingletonMonoBehaviour<CardShootHeigth>.Instance.GetValue();

        // y = tan(angle) * |direction| sets an elevation equal to the angle, which Lerp keeps
        // between 0 and 1.3707963 rad.
        Vector3 f = new Vector3(
            direction.x,
            Mathf.Tan(Mathf.Lerp(0, 1.3707963f, heightValue)) * direction.magnitude,
            direction.y).normalized *
                forceMultiplier *
                sumDeltas;

        // verticalAccel rescales the launch speed for the chosen height, before the maxSpeed cap.
        force = f * verticalAccel.Evaluate(heightValue);

        if (force.magnitude > maxSpeed) {
            force = force.normalized * maxSpeed;
        }

        rigidbody.velocity = force;

        physicsControl.enabled = true;
        rigidbody.angularVelocity = -rotSpeed;

        gen.Invoke("NewCard", SPAW_NEXT_CARD_TIME);

        // Stops Update, so later touches leave this card alone.
        enabled = false;

        Invoke("ShowScore", 2.5f);
    }

    public void ShowScore() {
        int layer = GameObject.Find("ExtraPointCheck").GetComponent<ExtraPointCheck>().CheckExtraPoint(transform.position);

        int cardScore = score.AddPlayerScore(transform.position, layer);

        rigidbody.velocity = Vector3.zero;

        physicsControl.enabled = false;

        Transform cardScoreIndicator = Instantiate(
                textPrefab,
                transform.position + new Vector3(0, 0.05f, 0),
                textPrefab.rotation) as Transform;

        cardScoreIndicator.GetComponent<CardScoreEffect>().SetScore(cardScore, "player", layer != 0);
    }

    public void PenalizeCard() {
        // Only a card not yet thrown can be penalized.
        if (throwing) {
            return;
        }

        throwing = true;

        deltas.Clear();
        deltas.Enqueue(1.0f);
        deltas.Enqueue(1.0f);
        deltas.Enqueue(1.0f);
        deltas.Enqueue(1.0f);
        deltas.Enqueue(1.0f);

        ThrowCardFail();
    }

    private void ThrowCardFail() {
        throwing = true;

        gameObject.GetComponent<HoldingCardEffect>().StopHoldingCard();

        gameObject.rigidbody.useGravity = true;

        // The penalized card falls under gravity from rest and is scored as a fail 2.5 s later.
        rigidbody.velocity = Vector3.zero;

        physicsControl.enabled = true;
        rigidbody.angularVelocity = -rotSpeed;

        gen.Invoke("NewCard", SPAW_NEXT_CARD_TIME);

        enabled = false;

        Invoke("ShowScoreFail", 2.5f);
    }

    public void ShowScoreFail() {
        score.AddPlayerFailScore();

        rigidbody.velocity = Vector3.zero;

        physicsControl.enabled = false;
    }
}
