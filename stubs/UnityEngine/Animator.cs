// Stand-in for UnityEngine.Animator, AnimationClip and AnimationEvent (Unity engine): no state machine; the host
// adds clips (the first is the default state), Play switches clip, and each clip event is sent with SendMessage
// when the state's time (scaled) passes it; a looping clip repeats its events. Parameters are only kept.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class AnimationEvent {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
    }

    public class AnimationClip : Object {
        internal List<AnimationEvent> eventList = new List<AnimationEvent>();
        public float length { get; set; } = 1f;
        public bool isLooping { get; set; }
        public void AddEvent(AnimationEvent evt) { eventList.Add(evt); }
    }

    public class Animator : Behaviour {
        List<AnimationClip> clips = new List<AnimationClip>();
        public float speed { get; set; } = 1f;
        [NonSerialized] AnimationClip current;
        [NonSerialized] float stateTime;
        [NonSerialized] bool fresh = true;
        [NonSerialized] int lastFrame = -1;
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void AddClip(AnimationClip clip) { clips.Add(clip); }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) {
            Play(clips.Find(c => c.name == stateName), normalizedTime);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) {
            Play(stateNameHash == 0 ? null : clips.Find(c => c.name.GetHashCode() == stateNameHash), normalizedTime);
        }
        void Play(AnimationClip clip, float normalizedTime) {
            current = clip ?? current ?? (clips.Count > 0 ? clips[0] : null);
            stateTime = current == null ? 0f : normalizedTime * current.length;
            fresh = true;
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }

        // Called by the frame: events whose time is in (previous, now] fire ([previous, now] just after Play).
        // An animator that missed a frame (inactive or disabled) starts again from its default state, as in Unity.
        internal void Tick(float deltaTime) {
            if (lastFrame >= 0 && lastFrame != Time.frameCount - 1 && !fresh) {
                current = null;
                stateTime = 0f;
                fresh = true;
            }
            lastFrame = Time.frameCount;
            if (current == null) {
                if (clips.Count == 0) {
                    return;
                }
                current = clips[0];
            }
            AnimationClip clip = current;
            float from = stateTime;
            if (clip.isLooping && clip.length > 0 && from >= clip.length) {
                from -= (float)Math.Floor(from / clip.length) * clip.length;
            }
            float to = from + deltaTime * speed;
            bool first = fresh;
            stateTime = to;
            fresh = false;
            foreach (AnimationEvent e in clip.eventList.ToArray()) {
                for (float t = e.time; t <= to + 1e-5f; t += clip.length) {
                    if (t > from + 1e-5f || first && t >= from - 1e-5f) {
                        object argument = !string.IsNullOrEmpty(e.stringParameter) ? e.stringParameter
                            : e.floatParameter != 0 ? e.floatParameter : e.intParameter != 0 ? (object)e.intParameter : null;
                        gameObject.SendMessage(e.functionName, argument);
                        if (current != clip || fresh || destroyed || gameObject.destroying) {
                            return;
                        }
                    }
                    if (!clip.isLooping || clip.length <= 0) {
                        break;
                    }
                }
            }
        }
    }
}

