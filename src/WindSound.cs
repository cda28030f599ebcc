/*
 * Adds random wind gusts: a countdown of 3 to 6 s, then a one-second volume swell shaped by
 * burstAnim, then a new random gap and intensity.
 */
using UnityEngine;

public class WindSound : MonoBehaviour {

    float timeToBurst;
    float burstIntensity;

    float animTime;
    float normalIntencity = 0.7f;

    public AnimationCurve burstAnim;

    private void Start() {
        timeToBurst = Random.Range(3.0f, 6f);
        burstIntensity = Random.Range(1.5f, 2.0f);
    }

    // Update is called once per frame
    void Update() {
        timeToBurst -= Time.deltaTime;

        // After one second past zero the gust ends and the volume returns to 0.7.
        if (timeToBurst < -1) {
            timeToBurst = Random.Range(3.0f, 6f);
            burstIntensity = Random.Range(1.5f, 2.0f);
            audio.volume = normalIntencity;
        }
        else if (timeToBurst < 0) {
            // -timeToBurst is the time into the gust, from 0 to 1; at 0.5 s the volume is 0.7 +
            // curve(0.5) times the intensity.
            audio.volume = normalIntencity + burstAnim.Evaluate(-timeToBurst) * burstIntensity;
        }
    }
}
