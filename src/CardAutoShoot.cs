/*
 * Lets the player drag a card with one touch and launch it on release at a fixed strength, then
 * schedules the next card and the scoring. Update tracks the touch. A touch that begins on layer 8
 * sets holding, Moved drags the card, and Ended calls ThrowCard. ThrowCard and the penalty path
 * both hand the card to CardPhysicsControl, ask CardsGenerator for a new card and disable this
 * component. After 2.5 s, ShowScore or ShowScoreFail stops the card and reports to ScoreManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardAutoShoot : Card {
    public Vector3 rotSpeed;
    public float maxSpeed;
    public float SPAW_NEXT_CARD_TIME = 1.4f; //tiempo que tarda en generarse una nueva carta
    /// <summary>
    /// Every release by touch averages five copies of this value, so swipe speed never changes the
    /// strength. With forceMultiplier 0.1 the launch speed is 4, before the curve and the maxSpeed
    /// cap.
    /// </summary>
    private float AUTO_FORCE = 40.0f;
    public float forceMultiplier = 0.1f;
    /// <summary>
    /// Rest position taken in Awake; drag offsets are measured from it, not from the current
    /// position.
    /// </summary>
    private Vector3 initCardPos;
    private Vector2 initTouchPos;
    /// <summary>
    /// At most the last five per-frame swipe speeds; ThrowCard uses their mean.
    /// </summary>
    private Queue<float> deltas = new Queue<float>();
    public Transform textPrefab;

    public AnimationCurve verticalAccel;

    private CardsGenerator gen;
    private ScoreManager score;

    private bool holding;
    /// <summary>
    /// Once set, further drag and release handling is ignored until a new touch begins on the card.
    /// </summary>
    private bool throwing;

    private CardPhysicsControl physicsControl;

    /// <summary>
    /// Velocity state that Vector3.SmoothDamp carries from frame to frame.
    /// </summary>
    private Vector3 smoothDampRef;

    public void Awake() {
        gen = GameObject.Find("CardsGenerator").GetComponent<CardsGenerator>();

        score = GameObject.Find("ScoreManager").GetComponent<ScoreManager>();

        initCardPos = transform.position;
        GetComponent<Rigidbody>().maxAngularVelocity = 100f;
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

                // The mask 1 << 8 makes only colliders on layer 8 count as grabbing the card.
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

                // Forward drag past 50 px grows logarithmically. The formula gives 50 at 50 px, so
                // it joins the linear part, and 450 px maps to 50 + 200 * (log10(500) - 2) ≈ 190.
                if (mov.z > 50) {
                    mov.z = (50 + 200 * (Mathf.Log10(mov.z + 50) - 2)) * Mathf.Sign(mov.z);
                }

                if (mov.z < -50) {
                    mov.z = -50;
                }

                if (Mathf.Abs(mov.x) > 100) {
                    mov.x = 100 * Mathf.Sign(mov.x);
                }

                // The clamped pixel offset times 0.001 becomes world units, so the card moves at
                // most 0.1 sideways and 0.05 backwards.
                transform.position = Vector3.SmoothDamp(transform.position, initCardPos + mov * 0.001f, ref smoothDampRef, 0.02f);

                // A deltaTime of zero yields infinity or NaN, and those samples are dropped below.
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

                // Recorded swipe speeds are replaced, so the mean in ThrowCard is exactly
                // AUTO_FORCE.
                deltas.Clear();

                for (int i = 0; i < 5; i++) {
                    deltas.Enqueue(AUTO_FORCE);
                }

                ThrowCard(dir);
            }
        }
    }

    public void ThrowCard(Vector2 direction) {
        GameObject.Find("Main Camera/SoundSystem").GetComponent<SoundSystem>().PlaySound("throw_card");

        throwing = true;

        gameObject.GetComponent<HoldingCardEffect>().StopHoldingCard();

        gameObject.GetComponent<Rigidbody>().useGravity = true;

        Vector3 force;

        float sumDeltas = 0;

        foreach (float delta in deltas) {
            sumDeltas += delta;
        }

        // The queue must be filled first, because an empty queue gives 0/0.
        sumDeltas /= deltas.Count;

        if (-Input.acceleration.y > 0) {
            // Tilt along z measured from the calibrated zero reference; Mathf.Lerp clamps it to
            // 0..1 below.
            float heightValue = -accelerometerZeroRef.z + Input.acceleration.z;

            // Setting y to tan(angle) * |direction| gives the launch an elevation equal to that
            // angle, 0 to 1.3707963 rad, where the tangent stays finite. Normalizing keeps the
            // length at forceMultiplier times the mean speed.
            Vector3 f = new Vector3(
                direction.x,
                Mathf.Tan(Mathf.Lerp(0, 1.3707963f, heightValue)) * direction.magnitude,
                direction.y).normalized *
                    forceMultiplier *
                    sumDeltas;

            force = f * verticalAccel.Evaluate(heightValue);
        }
        else {
            force =
                new Vector3(
                    direction.x,
                    0,
                    direction.y).normalized *
                        forceMultiplier *
                        sumDeltas;
        }

        // Only the length is capped; the direction is kept.
        if (force.magnitude > maxSpeed) {
            force = force.normalized * maxSpeed;
        }

        GetComponent<Rigidbody>().velocity = force;

        physicsControl.enabled = true;
        GetComponent<Rigidbody>().angularVelocity = -rotSpeed;

        gen.Invoke("NewCard", SPAW_NEXT_CARD_TIME);

        // Stops Update, so later touches no longer move this card.
        enabled = false;

        Invoke("ShowScore", 2.5f);
    }

    public void ShowScore() {
        // Points of the first extra-point trigger that contains the card, or 0.
        int layer = GameObject.Find("ExtraPointCheck").GetComponent<ExtraPointCheck>().CheckExtraPoint(transform.position);

        int cardScore = score.AddPlayerScore(transform.position, layer);

        GetComponent<Rigidbody>().velocity = Vector3.zero;

        physicsControl.enabled = false;

        Transform cardScoreIndicator = Instantiate(
                textPrefab,
                transform.position + new Vector3(0, 0.05f, 0),
                textPrefab.rotation) as Transform;

        cardScoreIndicator.GetComponent<CardScoreEffect>().SetScore(cardScore, "player", layer != 0);
    }

    public void PenalizeCard() {
        // A card already thrown or penalized is left alone, so the penalty applies at most once.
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

        gameObject.GetComponent<Rigidbody>().useGravity = true;

        // With zero velocity and gravity on, the penalized card just drops before it is scored as
        // a fail.
        GetComponent<Rigidbody>().velocity = Vector3.zero;

        physicsControl.enabled = true;
        GetComponent<Rigidbody>().angularVelocity = -rotSpeed;

        gen.Invoke("NewCard", SPAW_NEXT_CARD_TIME);

        enabled = false;

        Invoke("ShowScoreFail", 2.5f);
    }

    public void ShowScoreFail() {
        score.AddPlayerFailScore();

        GetComponent<Rigidbody>().velocity = Vector3.zero;

        physicsControl.enabled = false;
    }
}
