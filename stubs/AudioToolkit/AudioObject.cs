// Stand-in for Audio Toolkit's AudioObject (ClockStone): one sound that is playing, on its own small GameObject,
// which is destroyed when the sound stops (at its end, or after the fade-out of Stop). Nothing is heard.
using System;
using UnityEngine;

public class AudioObject : MonoBehaviour {
    public string audioID;
    public float pitch = 1;
    [NonSerialized] internal float remaining;
    [NonSerialized] float fadeLeft;
    [NonSerialized] bool stopped;

    public bool IsPlaying() {
        return !stopped && this != null;
    }

    public void Stop(float fadeOutLength) {
        if (stopped) {
            return;
        }
        if (fadeOutLength <= 0) {
            stopped = true;
            Destroy(gameObject);
            return;
        }
        fadeLeft = fadeLeft > 0 ? Math.Min(fadeLeft, fadeOutLength) : fadeOutLength;
    }

    void Update() {
        float deltaTime = Time.unscaledDeltaTime;
        if (fadeLeft > 0) {
            fadeLeft -= deltaTime;
            if (fadeLeft <= 0) {
                Stop(0);
                return;
            }
        }
        remaining -= deltaTime;
        if (remaining <= 0) {
            Stop(0);
        }
    }

    void OnDestroy() {
        stopped = true;
    }
}
