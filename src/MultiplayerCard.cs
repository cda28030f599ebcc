/*
 * Controls the player's card in a multiplayer round. A single touch that begins over layer-8
 * geometry grabs the card. Dragging moves it near its spawn point and records recent swipe speeds.
 * Releasing with an upward swipe throws it, with a velocity built from those speeds and a shared
 * height value. After a throw or a penalty, the component disables itself, asks the generator for
 * a new card after a delay, and 2.5 seconds later sends the card's position over the network and
 * scores it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiplayerCard : Card
{
    public Vector3 rotSpeed;
    public float maxSpeed;
    /// <summary>
    /// Spawn position captured in Awake; every drag offset is measured from it.
    /// </summary>
    private Vector3 initCardPos;
    private Vector2 initTouchPos;
    public float SPAW_NEXT_CARD_TIME = 1.4f;
    public float forceMultiplier = 0.1f;
    public Transform textPrefab;
    private MultiplayerCardsGenerator gen;
    private MultiplayerScoreManager score;
    private bool holding;
    private bool throwing;
    private CardPhysicsControl physicsControl;
    /// <summary>
    /// Holds the last five per-frame swipe speeds; their average sets the throw strength.
    /// </summary>
    private Queue<float> deltas = new Queue<float>();
    private Vector3 smoothDampRef;
    public AnimationCurve verticalAccel;

    public void Awake()
    {
        gen = GameObject.Find("CardsGenerator").GetComponent<MultiplayerCardsGenerator>();
        score = GameObject.Find("ScoreManager").GetComponent<MultiplayerScoreManager>();
        initCardPos = transform.position;
        // Raised to 100 so the spin set on throw is not capped by a lower limit.
        rigidbody.maxAngularVelocity = 100f;
    }

    public void Start()
    {
        physicsControl = gameObject.GetComponent<CardPhysicsControl>();
        physicsControl.enabled = false;
        GameObject.Find("Main Camera/TimeBar").GetComponent<TimeBar>().SetCard(this);
        // The time bar is shown after 3 seconds unless ThrowCard cancels that pending call first.
        GameObject.Find("Main Camera/TimeBar").GetComponent<TimeBar>().Invoke("ShowTimeBar", 3);

    }

    void Update()
    {
        if (Input.touches.Length == 1)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                initTouchPos = Input.touches[0].position;
                Ray ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
                // Only colliders on layer 8 count, and any hit on that layer grabs this card.
                if (Physics.Raycast(ray, int.MaxValue, 1 << 8))
                {
                    gameObject.GetComponent<HoldingCardEffect>().StartHoldingCard();
                    holding = true;
                    throwing = false;
                }
            }
            if (Input.touches[0].phase == TouchPhase.Moved)
            {
                if (!holding || throwing) return;
                // Screen x maps to world x and screen y to world z, so an upward swipe pushes the
                // card forward.
                Vector3 delta = new Vector3(Input.touches[0].position.x - initTouchPos.x, 0, Input.touches[0].position.y - initTouchPos.y);
                //attenuate
                if (delta.z > 50.0f)
                    delta.z = (50.0f + (200.0f * (Mathf.Log10(delta.z + 50.0f) - 2.0f))) * Mathf.Sign(delta.z);
                // Forward drag above 50 px was compressed logarithmically just above: 150 becomes
                // 50+200*(log10(200)-2), about 110, and 50 stays 50. Backward drag stops at -50
                // and sideways drag at ±100.
                if (delta.z < -50.0f)
                    delta.z = -50.0f;
                if (Mathf.Abs(delta.x) > 100.0f)
                    delta.x = 100.0f * Mathf.Sign(delta.x);
                // Scaling by 0.001 turns a 100 px offset into 0.1 world units.
                transform.position = Vector3.SmoothDamp(transform.position, initCardPos + delta * 0.001f, ref smoothDampRef, 0.02f);
                float value = 0.01f * Input.touches[0].deltaPosition.magnitude / Input.touches[0].deltaTime;
                // A zero deltaTime would make the speed infinite or NaN, so such frames are
                // dropped.
                if (value != Mathf.Infinity && !float.IsNaN(value))
                    deltas.Enqueue(value);
                if (deltas.Count > 5)
                    deltas.Dequeue();
            }
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                if (!holding || throwing) return;
                Vector2 direction = Input.touches[0].position - initTouchPos;
                // A swipe shorter than 4 px, a downward swipe, or one with no speed samples is
                // cancelled, so no throw happens.
                if (direction.magnitude < 4.0f || direction.y < 0.0f || deltas.Count == 0) //cancel shoot
                {
                    deltas.Clear();
                    return;
                }
                ThrowCard(direction);
            }
        }
    }

    public void ThrowCard(Vector2 direction)
    {
        GameObject.Find("Main Camera/TimeBar").GetComponent<TimeBar>().CancelInvoke();
        GameObject.Find("Main Camera/TimeBar").GetComponent<TimeBar>().StopCounter();
        GameObject.Find("Main Camera/SoundSystem").GetComponent<SoundSystem>().PlaySound("throw_card");
        throwing = true;
        gameObject.GetComponent<HoldingCardEffect>().StopHoldingCard();
        gameObject.rigidbody.useGravity = true;
        float deltaSum = 0;
        foreach (float item in deltas)
        {
            deltaSum += item;
        }
        // Update guarantees at least one sample before this division.
        deltaSum /= deltas.Count;
        Vector3 pureForce;
        float height = SingletonMonoBehaviour<CardShootHeigth>.Instance.GetValue();
        // The pitch goes from 0 to 1.3707963 radians as height goes from 0 to 1, and Lerp clamps
        // height to that range. At height 0 the throw is flat. At height 1, tan gives about 4.9
        // times the swipe length upward. The direction is normalised and then scaled by
        // forceMultiplier and the average speed.
        pureForce = new Vector3(direction.x, Mathf.Tan(Mathf.Lerp(0.0f, 1.3707963f, height)) * direction.magnitude, direction.y).normalized * forceMultiplier * deltaSum;
        Vector3 force = pureForce * verticalAccel.Evaluate(height);
        if (force.magnitude > maxSpeed)
            force = force.normalized * maxSpeed;
        rigidbody.velocity = force;
        physicsControl.enabled = true;
        rigidbody.angularVelocity = -rotSpeed;
        // Called by name, so the next card appears 1.4 seconds later while this one is still
        // flying.
        gen.Invoke("NewCard", SPAW_NEXT_CARD_TIME);
        // Disabling the component stops Update from taking more input; the pending Invoke calls
        // still run.
        enabled = false;
        Invoke("ShowScore", 2.5f);
    }

    public void ShowScore()
    {
        NetHelper netHelper = GameObject.Find("NetHelper").GetComponent<NetHelper>();
        // Sends the resting position, then scores it locally and shows the floating score text
        // just above the card.
        netHelper.StartCoroutine(netHelper.SendPosition(transform.position));
        int extraPoints = GameObject.Find("ExtraPointCheck").GetComponent<ExtraPointCheck>().CheckExtraPoint(transform.position);
        int points = score.AddPlayerScore(transform.position, extraPoints);
        rigidbody.velocity = Vector3.zero;
        physicsControl.enabled = false;
        CardScoreEffect cse = (Instantiate(textPrefab, transform.position + new Vector3(0, 0.05f, 0), textPrefab.rotation) as Transform).GetComponent<CardScoreEffect>();
        cse.SetScore(points, "player", extraPoints != 0);
    }

    public void PenalizeCard()
    {
        // Does nothing if the card was already thrown or penalised.
        if (throwing) return;
        throwing = true;
        deltas.Clear();
        deltas.Enqueue(1);
        deltas.Enqueue(1);
        deltas.Enqueue(1);
        deltas.Enqueue(1);
        deltas.Enqueue(1);
        ThrowCardFail();
    }

    void ThrowCardFail()
    {
        NetHelper netHelper = GameObject.Find("NetHelper").GetComponent<NetHelper>();
        // Sends -Vector3.one in place of a real position, and the card simply drops under gravity
        // with zero velocity.
        netHelper.StartCoroutine(netHelper.SendPosition(-Vector3.one));
        GameObject.Find("Main Camera/TimeBar").GetComponent<TimeBar>().CancelInvoke();
        GameObject.Find("Main Camera/TimeBar").GetComponent<TimeBar>().StopCounter();
        throwing = true;
        gameObject.GetComponent<HoldingCardEffect>().StopHoldingCard();
        gameObject.rigidbody.useGravity = true;
        rigidbody.velocity = Vector3.zero;
        physicsControl.enabled = true;
        rigidbody.angularVelocity = -rotSpeed;
        gen.Invoke("NewCard", 3f);
        enabled = false;
        Invoke("ShowScoreFail", 2.5f);
    }

    public void ShowScoreFail()
    {
        // Records the failed throw and freezes the card where it fell.
        score.AddPlayerFailScore();
        rigidbody.velocity = Vector3.zero;
        physicsControl.enabled = false;
    }
}
