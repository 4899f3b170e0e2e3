/*
 * Keeps one shared sound controller in current, plays a looping background clip on an AudioSource
 * it adds in Awake, and plays effect clips when sound is enabled. The music and sound flags are
 * loaded from and saved to PlayerPrefs, where 0 means on and 1 means off.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public static SoundManager current;

    public AudioClip button;
    public AudioClip music;
    AudioSource BGM;
    bool issound;
    public bool isSound {
        get {
            return issound;
                }
        set {
            issound = value;
        }
    }
    bool ismusic;
    public bool isMusic {
        get {
            return ismusic;
        }
        set {
            ismusic = value;
        }
    }
    void Awake() {
        // A later instance destroys its own GameObject, leaving the first one as current.
        if (current == null) {
            current = this;
        }
        else {
            Destroy(gameObject);
        }
        BGM = gameObject.AddComponent<AudioSource>();
        BGM.loop = true;
        BGM.clip = music;
        // GetInt returns 0 for a missing key, so sound and music start enabled on first run.
        if (PlayerPrefs.GetInt("issound") == 0)
            issound = true;
        else
            issound = false;

        if (PlayerPrefs.GetInt("ismusic") == 0) {
            ismusic = true;
            if (BGM.isPlaying == false)
                BGM.Play();
        }
        else {
            ismusic = false;
            if (BGM.isPlaying == true)
                BGM.Stop();
        }
    }
    // Use this for initialization
    void Start() {
    }
    public void button_sound() {
        if (!issound)
            return;
        GetComponent<AudioSource>().clip = button;
        GetComponent<AudioSource>().Play();
    }
    public void playmusic(AudioClip clip) {
        // Gated by the sound-effect flag, not the music flag.
        if (!issound)
            return;

        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().Play();
    }

    // Update is called once per frame
    void Update() {

    }
    /// <summary>
    /// Toggles music, saving the new state and starting or stopping BGM to match.
    /// </summary>
    public void setMusic() {
        if (ismusic) {
            ismusic = false;
            PlayerPrefs.SetInt("ismusic", 1);
            if (BGM.isPlaying)
                BGM.Stop();
        }
        else {
            ismusic = true;
            PlayerPrefs.SetInt("ismusic", 0);
            if (BGM.isPlaying == false)
                BGM.Play();
        }
    }
    /// <summary>
    /// Sets music explicitly; true turns it on.
    /// </summary>
    public void setMusic(bool music) {
        if (!music) {
            ismusic = false;
            PlayerPrefs.SetInt("ismusic", 1);
            if (BGM.isPlaying)
                BGM.Stop();
        }
        else {
            ismusic = true;
            PlayerPrefs.SetInt("ismusic", 0);
            if (BGM.isPlaying == false)
                BGM.Play();
        }
    }
    /// <summary>
    /// Only flips and saves the flag; button_sound and playmusic check it on their next call.
    /// </summary>
    public void setSound() {
        if (issound) {
            issound = false;
            PlayerPrefs.SetInt("issound", 1);
        }
        else {
            issound = true;
            PlayerPrefs.SetInt("issound", 0);
        }
    }
}
