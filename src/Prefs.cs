/*
 * Keeps settings in Unity PlayerPrefs: each setter saves at once, and each getter returns a
 * default when the key is missing. The pause flag is stored the same way and is set to false when
 * Prefs is first used in a run.
 */
using UnityEngine;

public static class Prefs {

    static Prefs() {
        GamePaused = false;

        if (Version != currentVersion) {
        }
    }

    const string currentVersion = "Alpha";

    // Reset to current version if player does not have this key (ie. new player/new install)
    public static string Version {
        get { 
            // The first read on a fresh install writes the current version, so later reads always
            // find the key.
            if (!PlayerPrefs.HasKey("version")) {
                PlayerPrefs.SetString("version", currentVersion);
                PlayerPrefs.Save();
            }

            return PlayerPrefs.GetString("version"); 
        }
    }

    public static float MusicVolume {
        // The music volume defaults to 0.7 and is used as a multiplier by
        // MusicManager.UpdateVolume.
        get { return PlayerPrefs.GetFloat("MusicVolume", 0.7f); }
        set {
            PlayerPrefs.SetFloat("MusicVolume", value);
            PlayerPrefs.Save();
        }
    }

    public static float SFXVolume {
        get { return PlayerPrefs.GetFloat("SFXVolume", 0.4f); }
        set {
            PlayerPrefs.SetFloat("SFXVolume", value);
            PlayerPrefs.Save();
        }
    }

    public static int TotalFlowers {
        get { return PlayerPrefs.GetInt("TotalFlowers", 0); }
        set {
            PlayerPrefs.SetInt("TotalFlowers", value);
            PlayerPrefs.Save();
        }
    }

    public static bool GamePaused {
        // Stored as 1 for paused; any other stored value reads as not paused.
        get { return PlayerPrefs.GetInt("Paused", 0) == 1; }
        set {
            PlayerPrefs.SetInt("Paused", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
