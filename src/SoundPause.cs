using UnityEngine;

/// <summary>
/// Wraps this object's AudioSource: resume from the paused point with the remaining delay, or fade
/// out on Stop.
/// </summary>
public class SoundPause : MonoBehaviour {
    float pauseTimeSamples;

    float delayTime, timeToPlay;

    public void Start() {
        // el script se autodesactiva por eficiencia. Solo se activa cuando se detiene el
        // sonido para hacerlo reducir el volumen hasta parar.
        this.enabled = false;
    }

    public void Update() {
        //Bajar el volumen hasta que se consiga parar el sonido
        if (audio.isPlaying) {
            // Volume falls 1 per second, so a full-volume clip fades out in about a second.
            audio.volume -= 1*Time.deltaTime;
        }
        else {
            this.enabled = false;
        }

        if (audio.volume <= 0) {
            audio.Stop();
            // Restored for the next Play.
            audio.volume = 1;
            this.enabled = false;
        }
    }

    //Hace que se pare el sonido
    public void Pause() {
        pauseTimeSamples = audio.time;

        audio.Stop();

        // Removes the real time elapsed since Play from the pending delay: a delay of 2 paused
        // after 0.5 s leaves 1.5. Clamped at 0 to resume at once.
        delayTime -= Time.realtimeSinceStartup - timeToPlay;

        if (delayTime <= 0)
            delayTime = 0;
    }

    //Hace que suene el sonido en el último tiempo detenido
    public void Play() {
        Play(delayTime);
    }

    public void Play(float delay) {
        // Cancels any fade in progress, which would otherwise fade the new playback, and undoes it.
        if (this.enabled) audio.volume = 1;
        this.enabled = false;

        delayTime = delay;

        timeToPlay = Time.realtimeSinceStartup;

        audio.PlayDelayed(delay);
        // Set after PlayDelayed, then cleared so the next Play starts from the beginning unless
        // paused again.
        audio.time = pauseTimeSamples;

        pauseTimeSamples = 0;
    }

    //Hace que el sonido reduzca el volumen hasta pararse
    public void Stop() {
        this.enabled = true;
    }
}
