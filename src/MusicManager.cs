/*
 * Plays music through the AudioSource components on one object that persists across scenes, where
 * each Music value is an index into those components. Each source's volume from the object is kept
 * as a base, and the saved music volume scales it.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

    public static MusicManager instance;

    private float[] MusicVolume = new float[(int)Music.Count];

    void Awake() {
        // A second manager in a later scene destroys itself and returns before it reads any
        // volumes.
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else {
            Destroy(this.gameObject);
            return;
        }

        // Populate volume array
        for (int i = 0; i < (int)Music.Count; i++) {
            // Storing each base volume lets UpdateVolume scale from it each time: a base of 0.5
            // and a setting of 0.7 give 0.35, and do not compound on repeated calls.
            MusicVolume[i] = GetComponents<AudioSource>()[i].volume;
        }

        UpdateVolume(Prefs.MusicVolume);
    }

    public void Stop(Music index) {
        GetComponents<AudioSource>()[(int)index].Stop();
    }

    /// <summary>
    /// If the source is already playing, it is stopped first, so the track restarts from the
    /// beginning.
    /// </summary>
    public void Play(Music index) {
        if (GetComponents<AudioSource>()[(int)index].isPlaying) {
            GetComponents<AudioSource>()[(int)index].Stop();
        }

        GetComponents<AudioSource>()[(int)index].Play();
    }

    public void PlayRandom(Music startIndex, Music endIndex) {
        // Random.Range with integers excludes its upper bound, so the +1 lets endIndex be picked
        // too.
        int playIndex = Random.Range((int)startIndex, (int)endIndex + 1);
        Play((Music)playIndex);
    }

    public void UpdateVolume(float setVolume) {
        for (int i = 0; i < (int)Music.Count; i++) {
            GetComponents<AudioSource>()[i].volume = MusicVolume[i] * setVolume;
        }
    }
}
