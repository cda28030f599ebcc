/*
 * Plays named sounds that live as child objects with an AudioSource and a SoundPause, and stores
 * the on/off choice in PlayerPrefs. Awake restores that choice, enabled by default.
 */
using UnityEngine;

public class SoundSystem : MonoBehaviour {
    bool soundEnabled = true;

    public void Awake() {
        if (PlayerPrefs.GetInt("SoundEnabled", 1) == 1) {
            SetSoundEnabled(true);
        }
        else {
            SetSoundEnabled(false);
        }
    }

    //Hace sonar un sonido que se llama SOUND que ha de existir en los hijos
    //Se puede usar con PlaySound("sound");
    public void PlaySound(string sonido) {
        if (soundEnabled) {
            // The name must match a direct child of this object.
            Transform SonidoObj = transform.Find(sonido);
            // A sound that is already playing is not restarted.
            if (!SonidoObj.gameObject.audio.isPlaying) {
                SonidoObj.GetComponent<SoundPause>().Play();
            }
        }
    }

    public void SetSoundEnabled(bool soundEnabled) {
        this.soundEnabled = soundEnabled;

        if (soundEnabled) {
            // Turning sound on also starts the environment sound.
            PlaySound("environment");
            PlayerPrefs.SetInt("SoundEnabled", 1);
        }
        else {
            StopSounds();
            PlayerPrefs.SetInt("SoundEnabled", 0);
        }
    }

    public bool GetSoundEnabled() {
        return this.soundEnabled;
    }

    public void StopSounds() {
        foreach (Transform child in transform) {
            // Stops every child at once, without the SoundPause fade.
            child.gameObject.audio.Stop();
        }
    }
}
