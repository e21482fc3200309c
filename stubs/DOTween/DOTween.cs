// Stand-in for DOTween (Demigiant): float tweens and transform shakes, ticked each frame (scaled time) by one hidden
// object kept across scenes ("[DOTween]", made again when it has been destroyed).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core {
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // Only float tweens are made (DOTween.To), so the values go through float.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct {
        public T2 startValue;
        public T2 endValue;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;

        internal override void Startup() {
            startValue = (T2)(object)getter();
        }

        internal override void Apply(float position) {
            float from = (float)(object)startValue;
            float to = (float)(object)endValue;
            setter((T1)(object)(from + (to - from) * position));
        }

        internal override void Undo() {
            setter((T1)(object)startValue);
        }
    }

    public class DOTweenComponent : MonoBehaviour {
        static DOTweenComponent instance;
        [NonSerialized] internal readonly List<Tween> tweens = new List<Tween>();

        internal static DOTweenComponent Instance {
            get {
                if (instance == null) {
                    GameObject runner = new GameObject("[DOTween]");
                    DontDestroyOnLoad(runner);
                    instance = runner.AddComponent<DOTweenComponent>();
                }
                return instance;
            }
        }

        void Update() {
            foreach (Tween tween in tweens.ToArray()) {
                tween.Tick(Time.deltaTime);
            }
            tweens.RemoveAll(tween => tween.killed);
        }
    }
}

namespace DG.Tweening.Plugins.Options {
    public struct FloatOptions {
    }
}

namespace DG.Tweening {
    /// <summary>
    /// Only three eases exist here, whereas DOTween's Ease has many more.
    /// </summary>
    public enum Ease { Linear, InOutSine, OutQuad }

    public abstract class Tween {
        public object target;
        public float duration;
        public Ease easeType = Ease.OutQuad;
        public bool autoKill = true;
        internal float elapsed;
        internal bool playing = true, started, complete, killed;

        protected Tween() {
            DOTweenComponent.Instance.tweens.Add(this);
        }

        internal abstract void Startup();
        internal abstract void Apply(float position);
        internal abstract void Undo();

        internal void Tick(float deltaTime) {
            if (killed || !playing) {
                return;
            }
            if (target is UnityEngine.Object unityTarget && unityTarget == null) {
                Kill();
                return;
            }
            try {
                if (!started) {
                    started = true;
                    Startup();
                }
                elapsed = Math.Min(elapsed + deltaTime, duration);
                Apply(Evaluate(easeType, duration > 0 ? elapsed / duration : 1));
            } catch (Exception e) {
                Debug.LogWarning("DOTween: tween killed, its target or value is missing (" + e.Message + ")");
                Kill();
                return;
            }
            if (elapsed >= duration) {
                playing = false;
                complete = true;
                if (autoKill) {
                    Kill();
                }
            }
        }

        internal void Play() {
            if (!killed && !complete) {
                playing = true;
            }
        }

        internal void Rewind() {
            if (started) {
                Undo();
            }
            started = false;
            elapsed = 0;
            playing = false;
            complete = false;
        }

        internal void Restart(bool fromHere) {
            if (killed) {
                return;
            }
            if (fromHere) {
                started = false;
            } else {
                Rewind();
            }
            elapsed = 0;
            complete = false;
            playing = true;
        }

        internal void Kill() {
            killed = true;
            playing = false;
        }

        static float Evaluate(Ease ease, float t) {
            switch (ease) {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public abstract class Tweener : Tween {
    }

    // The shake moves the transform by an offset that wanders around and fades to zero: it ends where it began,
    // plus whatever else moved the transform meanwhile.
    sealed class TransformShake : Tweener {
        /// <summary>
        /// The fixed seed gives every run the same shake sequence, unlike DOTween, whose shakes
        /// vary from run to run.
        /// </summary>
        static readonly System.Random random = new System.Random(7);
        readonly Transform transform;
        readonly Vector3[] points;
        Vector3 offset;

        internal TransformShake(Transform transform, float duration, float strength, int vibrato, float randomness) {
            this.transform = transform;
            target = transform;
            this.duration = duration;
            easeType = Ease.Linear;
            int count = Math.Max(2, (int)(vibrato * duration));
            points = new Vector3[count];
            float angle = (float)random.NextDouble() * 360;
            for (int i = 0; i < count - 1; i++) {
                float magnitude = strength * (1 - i / (float)count);
                points[i] = new Vector3(MathF.Cos(angle * MathF.PI / 180) * magnitude, MathF.Sin(angle * MathF.PI / 180) * magnitude, 0);
                angle += 180 + ((float)random.NextDouble() * 2 - 1) * randomness;
            }
            points[count - 1] = Vector3.zero;
        }

        internal override void Startup() {
            offset = Vector3.zero;
        }

        internal override void Apply(float position) {
            float scaled = position * points.Length;
            int index = Math.Min((int)scaled, points.Length - 1);
            Vector3 from = index == 0 ? Vector3.zero : points[index - 1];
            Vector3 now = Vector3.Lerp(from, points[index], Math.Min(scaled - index, 1));
            transform.position += now - offset;
            offset = now;
        }

        internal override void Undo() {
            transform.position -= offset;
            offset = Vector3.zero;
        }
    }

    public static class DOTween {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
            TweenerCore<float, float, FloatOptions> tween = new TweenerCore<float, float, FloatOptions>();
            tween.getter = getter;
            tween.setter = setter;
            tween.endValue = endValue;
            tween.duration = duration;
            return tween;
        }

        internal static int Play(object target) {
            int played = 0;
            foreach (Tween tween in DOTweenComponent.Instance.tweens) {
                if (tween.target == target && !tween.killed && !tween.playing && !tween.complete) {
                    tween.Play();
                    played++;
                }
            }
            return played;
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween {
            tween.easeType = ease;
            return tween;
        }
    }

    public static class TweenExtensions {
        public static bool IsPlaying(this Tween tween) {
            return !tween.killed && tween.playing;
        }
    }

    public static class ShortcutExtensions {
        /// <summary>
        /// Here snapping is ignored, whereas in DOTween it snaps the shaken values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false) {
            return new TransformShake(target, duration, strength, vibrato, randomness);
        }

        public static int DOPlay(this Component target) {
            return DOTween.Play(target);
        }
    }
}
