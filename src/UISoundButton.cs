/*
 * Sound toggle: a click sends the opposite of isOn to the SoundSystem under Main Camera, then base
 * flips the state and the colour.
 */
using UnityEngine;

public class UISoundButton : UIButtonToggle {
    private SoundSystem soundSystem;

    public void Awake() {
        base.Awake();
        soundSystem = GameObject.Find("Main Camera/SoundSystem").GetComponent<SoundSystem>();
    }

    public override void Clicked() {
        if (isOn) {
            soundSystem.SetSoundEnabled(false);
        } else {
            soundSystem.SetSoundEnabled(true);
        }
        base.Clicked();
    }
}
