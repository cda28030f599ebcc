/*
 * Plays the card collision sound on collision, then sets this component's enabled flag to false.
 */
using UnityEngine;

public class CardSound : MonoBehaviour {
    SoundSystem sound;

    public void Awake() {
        sound = GameObject.Find("Main Camera/SoundSystem").GetComponent<SoundSystem>();
    }

    public void OnCollisionEnter(Collision collision) {
        sound.PlaySound("card_collide");
        this.enabled = false;
    }
}
