/*
 * Wraps PlayerPrefs with typed getters and setters, and every write is followed by
 * PlayerPrefs.Save so it is stored at once. Per-level progress lives under keys built as "Level."
 * + name + ".Unlocked" or ".Stars". Booleans are stored as ints, with nonzero meaning true. The
 * music volume is kept in decibels and also pushed to the AudioMixer of
 * GameManager.FindGameManagerObject(), on each SetMusicVolume and once through OnGameStart. That
 * object must therefore exist before either call.
 */
using UnityEngine;

// The game's saved settings and progress, kept in PlayerPrefs.
public static class PlaySettings {
    const string MusicVolumeKey = "Settings.MusicVolume";
    // Exposed parameter of the GameManager's AudioMixer for the music group
    const string MusicVolumeParameter = "MusicVolume";
    /// <summary>
    /// Used when no volume has been saved yet, which is the top of the slider's range.
    /// </summary>
    const float DefaultMusicVolume = -3f;

    public static string GetString(string key) {
        return PlayerPrefs.GetString(key);
    }

    public static void SetString(string key, string value) {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public static int GetInt(string key) {
        return PlayerPrefs.GetInt(key);
    }

    public static void SetInt(string key, int value) {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public static bool GetBool(string key) {
        // An absent key reads as 0, so it reads as false.
        return PlayerPrefs.GetInt(key) != 0;
    }

    public static bool ToggleBool(string key) {
        // With the key absent, the first toggle stores 1 and returns true.
        var value = !GetBool(key);
        SetInt(key, value ? 1 : 0);
        return value;
    }

    public static bool HasKey(string key) {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key) {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.Save();
    }

    public static void DeleteAllKeys() {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public static void SetLevelUnlocked(string levelName) {
        SetInt("Level." + levelName + ".Unlocked", 1);
    }

    public static bool IsLevelUnlocked(string levelName) {
        return GetBool("Level." + levelName + ".Unlocked");
    }

    public static void SetLevelStars(string levelName, int nbStars) {
        SetInt("Level." + levelName + ".Stars", nbStars);
    }

    // -1 when the level has no stars yet
    public static int GetLevelStars(string levelName) {
        // The -1 default tells a level never given stars apart from one saved with 0 stars.
        return PlayerPrefs.GetInt("Level." + levelName + ".Stars", -1);
    }

    // Music volume in decibels, as the volume slider gives it (-80..-3)
    public static float GetMusicVolume() {
        return PlayerPrefs.GetFloat(MusicVolumeKey, DefaultMusicVolume);
    }

    public static void SetMusicVolume(float volume) {
        PlayerPrefs.SetFloat(MusicVolumeKey, volume);
        PlayerPrefs.Save();
        ApplyMusicVolume(volume);
    }

    static void ApplyMusicVolume(float volume) {
        // The decibel value goes to the mixer as it is, and the parameter name has to match the
        // name the mixer exposes.
        GameManager.FindGameManagerObject().AudioMixer.SetFloat(MusicVolumeParameter, volume);
    }

    // Apply the saved settings when the game starts
    public static void OnGameStart() {
        ApplyMusicVolume(GetMusicVolume());
    }

    public static bool CanUse2dxFX() {
        // These two settings read true when never set, unlike GetBool, which reads an absent key
        // as false.
        return PlayerPrefs.GetInt("Settings.CanUse2dxFX", 1) != 0;
    }

    public static bool Use2dxFXForWater() {
        return PlayerPrefs.GetInt("Settings.Use2dxFXForWater", 1) != 0;
    }
}
