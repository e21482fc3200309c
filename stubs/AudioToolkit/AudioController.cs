// Stand-in for Audio Toolkit's AudioController (ClockStone). Sound is a device that is not here: nothing is heard.
// Each Play makes an AudioObject that "plays" (a sound effect for a second of unscaled time, music and ambience until
// stopped or replaced); the static calls work with or without an AudioController in the scene.
using UnityEngine;

public class AudioController : SingletonMonoBehaviour<AudioController> {
    const float SoundLength = 1;
    static AudioObject currentMusic;
    static AudioObject currentAmbienceSound;

    protected override void Awake() {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    public static AudioObject Play(string audioID) {
        return Play(audioID, 1);
    }

    /// <summary>
    /// Here volume and startTime are ignored, whereas Audio Toolkit plays the sound at the given
    /// volume and from the given start time.
    /// </summary>
    public static AudioObject Play(string audioID, float volume, float delay = 0, float startTime = 0) {
        return Make(audioID, Vector3.zero, null, delay, SoundLength);
    }

    public static AudioObject Play(string audioID, Transform parentObj, float volume = 1, float delay = 0, float startTime = 0) {
        return Make(audioID, parentObj.position, parentObj, delay, SoundLength);
    }

    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj = null, float volume = 1, float delay = 0, float startTime = 0) {
        return Make(audioID, worldPosition, parentObj, delay, SoundLength);
    }

    public static AudioObject PlayMusic(string audioID, float volume = 1, float delay = 0, float startTime = 0) {
        return PlayMusic(audioID, Vector3.zero, null, volume, delay);
    }

    public static AudioObject PlayMusic(string audioID, Transform parentObj, float volume = 1, float delay = 0, float startTime = 0) {
        return PlayMusic(audioID, parentObj.position, parentObj, volume, delay);
    }

    public static AudioObject PlayMusic(string audioID, Vector3 worldPosition, Transform parentObj = null, float volume = 1, float delay = 0, float startTime = 0) {
        StopMusic();
        return currentMusic = Make(audioID, worldPosition, parentObj, delay, float.PositiveInfinity);
    }

    /// <summary>
    /// Here the playlist name is played as one music audio ID that lasts until stopped, whereas
    /// Audio Toolkit plays the tracks of the named playlist.
    /// </summary>
    public static AudioObject PlayMusicPlaylist(string playlistName) {
        return PlayMusic(playlistName);
    }

    public static AudioObject PlayAmbienceSound(string audioID, float volume = 1, float delay = 0, float startTime = 0) {
        return PlayAmbienceSound(audioID, Vector3.zero, null, volume, delay);
    }

    public static AudioObject PlayAmbienceSound(string audioID, Transform parentObj, float volume = 1, float delay = 0, float startTime = 0) {
        return PlayAmbienceSound(audioID, parentObj.position, parentObj, volume, delay);
    }

    public static AudioObject PlayAmbienceSound(string audioID, Vector3 worldPosition, Transform parentObj = null, float volume = 1, float delay = 0, float startTime = 0) {
        StopAmbienceSound();
        return currentAmbienceSound = Make(audioID, worldPosition, parentObj, delay, float.PositiveInfinity);
    }

    // speed: the fade-out time in seconds.
    public static bool StopMusic(float speed = 0) {
        return Stop(currentMusic, speed);
    }

    public static bool StopAmbienceSound(float fadeOut = 0) {
        return Stop(currentAmbienceSound, fadeOut);
    }

    public static AudioObject GetCurrentMusic() {
        return currentMusic;
    }

    static bool Stop(AudioObject audioObject, float fadeOut) {
        if (audioObject == null || !audioObject.IsPlaying()) {
            return false;
        }
        audioObject.Stop(fadeOut);
        return true;
    }

    static AudioObject Make(string audioID, Vector3 position, Transform parent, float delay, float length) {
        GameObject soundObject = new GameObject("AudioObject " + audioID);
        if (parent != null) {
            soundObject.transform.SetParent(parent, false);
        } else if (float.IsPositiveInfinity(length)) {
            DontDestroyOnLoad(soundObject);
        }
        soundObject.transform.position = position;
        AudioObject audioObject = soundObject.AddComponent<AudioObject>();
        audioObject.audioID = audioID;
        audioObject.remaining = delay + length;
        return audioObject;
    }
}
