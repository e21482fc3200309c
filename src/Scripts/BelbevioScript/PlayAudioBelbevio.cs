/*
 * Plays a configured audio entry through AudioController when the base trigger fires, as a sound
 * effect, music, ambience or playlist. It skips everything when the current music matches
 * DoNotPlayIfAudioIsPlaying. It can also stop the current music or ambience with the StopFadeOut
 * fade before playing. Position decides whether the sound is global, attached to this transform or
 * placed at its current position. The playlist path ignores position, volume, delay and start
 * time.
 */
using UnityEngine;

public class PlayAudioBelbevio : AudioTriggerBase
{
    public string audioID;
    public SoundType soundType;
    public PlayPosition position;
    public float delay;
    public float startTime;
    /// <summary>
    /// Checked only against the current music's audio ID, and only while that music is playing.
    /// </summary>
    public string DoNotPlayIfAudioIsPlaying;

    public bool StopMusic;
    public bool StopAmbient;
    public float StopFadeOut;

    public float volume = 1f;
    public enum SoundType
    {
        SFX,
        Music,
        AmbienceSound,
        PlayList,
    }

    public enum PlayPosition
    {
        Global,
        ChildObject,
        ObjectPosition,
    }


    /// <summary>
    /// An OnDestroy trigger with ChildObject is switched to ObjectPosition with a warning, before
    /// the base Awake runs.
    /// </summary>
    protected override void Awake()
    {
        if (triggerEvent == EventType.OnDestroy && position == PlayPosition.ChildObject)
        {
             position = PlayPosition.ObjectPosition;
            Debug.LogWarning("OnDestroy event can not be used with ChildObject");
           
        }
        
        base.Awake();


    }

    void _Play()
    {
        switch (position)
        {
            case PlayPosition.Global:
                AudioController.Play(audioID, volume, delay, startTime);
                break;

            case PlayPosition.ChildObject:
                AudioController.Play(audioID, transform, volume, delay, startTime);
                break;

            case PlayPosition.ObjectPosition:
                // Passes a Vector3 of the current position rather than the transform itself, so
                // nothing is parented to this object.
                AudioController.Play(audioID, transform.position, null, volume, delay, startTime);
                break;
        }
    }

    protected override void _OnEventTriggered()
    {
        // A null or empty audioID makes the trigger do nothing at all, not even stop music or
        // ambience.
        if(string.IsNullOrEmpty(audioID))
        {
            return;
        }

        // Play only if respect conditions

        AudioObject playingMusic = AudioController.GetCurrentMusic();

        if (playingMusic != null && playingMusic.IsPlaying() && playingMusic.audioID == DoNotPlayIfAudioIsPlaying)
        {
            return;
        }
        
        // Stop before play
        if (StopMusic)
        {
            // The stops run only after the DoNotPlay check has passed, and before the new sound
            // starts.
            AudioController.StopMusic(StopFadeOut);
        }

        if(StopAmbient)
        {
            AudioController.StopAmbienceSound(StopFadeOut);
        }


        switch (soundType)
        {
            case SoundType.SFX:
                _Play();
                break;

            case SoundType.Music:
                _PlayMusic();
                break;

            case SoundType.AmbienceSound:
                _PlayAmbienceSound();
                break;

            case SoundType.PlayList:
                _PlayPlayList();
                break;


        }
    }

    void _PlayMusic()
    {
        switch (position)
        {
            case PlayPosition.Global:
                AudioController.PlayMusic(audioID, volume, delay, startTime);
                break;

            case PlayPosition.ChildObject:
                AudioController.PlayMusic(audioID, transform, volume, delay, startTime);
                break;

            case PlayPosition.ObjectPosition:
                AudioController.PlayMusic(audioID, transform.position, null, volume, delay, startTime);
                break;
        }
    }

    void _PlayPlayList()
    {
        AudioController.PlayMusicPlaylist(audioID);
    }

    void _PlayAmbienceSound()
    {
        switch (position)
        {
            case PlayPosition.Global:
                AudioController.PlayAmbienceSound(audioID, volume, delay, startTime);
                break;

            case PlayPosition.ChildObject:
                AudioController.PlayAmbienceSound(audioID, transform, volume, delay, startTime);
                break;

            case PlayPosition.ObjectPosition:
                AudioController.PlayAmbienceSound(audioID, transform.position, null, volume, delay, startTime);
                break;
        }
    }


}
