/*
 * Plays each effect by its index into the AudioSource components and scales every source's base
 * volume by the saved effects volume. Play always restarts a sound, while StartPlay and StopPlay
 * act only when needed, so they can be called every frame. Each PlayRandom helper picks one sound
 * from a group of related values.
 */
using UnityEngine;

/// <summary>
/// Persistent single instance, like MusicManager. An SFX value is the index of an AudioSource, one
/// for each value before SFX.Count. PlayRandom ranges assume the enum members between start and
/// end are consecutive.
/// </summary>
public class SFXManager : MonoBehaviour {

    public static SFXManager instance;

    private float[] SFXVolume = new float[(int)SFX.Count];

    void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        } else {
            Destroy(this.gameObject);
            return;
        }

        // Populate volume array
        for(int i = 0; i < (int)SFX.Count; i++) {
            // Base volumes are read once, so UpdateVolume can rescale from them: a base of 0.8 and
            // a setting of 0.4 give 0.32.
            SFXVolume[i] = GetComponents<AudioSource>()[i].volume;
        }

        UpdateVolume(Prefs.SFXVolume);
    }

    public void Stop(SFX index) {
        GetComponents<AudioSource>()[(int)index].Stop();
    }

    public void Play(SFX index) {
        if (GetComponents<AudioSource>()[(int)index].isPlaying) {
            GetComponents<AudioSource>()[(int)index].Stop();
        }

        GetComponents<AudioSource>()[(int)index].Play();
    }

    /// <summary>
    /// Does nothing while the sound is already playing, which lets CutController call it every drag
    /// frame without restarting the sound.
    /// </summary>
    public void StartPlay(SFX index) {
        if (!GetComponents<AudioSource>()[(int)index].isPlaying) {
            GetComponents<AudioSource>()[(int)index].Play();
        }
    }

    public void StopPlay(SFX index) {
        if (GetComponents<AudioSource>()[(int)index].isPlaying) {
            GetComponents<AudioSource>()[(int)index].Stop();
        }
    }

    public void PlayRandomCut () {
        PlayRandom(SFX.Cut1, SFX.Cut4);
    }

    public void PlayPendingCut()
    {
        StartPlay(SFX.PendingCut);
    }

    public void PlayRandomMove() {
        // Picks from Move1 to Move4, while PlayerController.MoveTo picks only from Move1 to Move3.
        PlayRandom(SFX.Move1, SFX.Move4);
    }

    public void PlayRandomObjectDelete() {
        PlayRandom(SFX.ObjectDelete1, SFX.ObjectDelete3);
    }

    public void PlayRandomFlowerCollected() {
        PlayRandom(SFX.OrigamiCollected1, SFX.OrigamiCollected3);
    }

    public void PlayRandomPaperMove() {
        // The range starts at PaperMove3, so lower PaperMove values are never picked here.
        PlayRandom(SFX.PaperMove3, SFX.PaperMove5);
    }

    public void PlayRandomPaperTear() {
        PlayRandom(SFX.PaperTear1, SFX.PaperTear4);
    }

    public void PlayRandomTackHit() {
        PlayRandom(SFX.TackHit1, SFX.TackHit3);
    }

    public void PlayRandom (SFX startIndex, SFX endIndex)
    {
        // The end is inclusive: a start of 5 and an end of 8 call Range(5, 9), which returns 5, 6,
        // 7 or 8.
        int playIndex = Random.Range((int)startIndex, (int)endIndex + 1);
        Play((SFX)playIndex);
    }

    public void UpdateVolume(float setVolume) {
        for (int i = 0; i < (int)SFX.Count; i++) {
            GetComponents<AudioSource>()[i].volume = SFXVolume[i] * setVolume;
        }
    }

}
