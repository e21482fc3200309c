// Stand-in for DOTween Pro's DOTweenAnimation component: here its tween is always a shake of its transform
// (strength 1, vibrato 10) over its duration, made in Awake, paused unless autoPlay, kept after it completes.
using System;
using UnityEngine;

namespace DG.Tweening {
    public class DOTweenAnimation : MonoBehaviour {
        public float duration = 1;
        public bool autoPlay = true;
        [NonSerialized] public Tween tween;

        void Awake() {
            CreateTween();
        }

        void OnDestroy() {
            if (tween != null) {
                tween.Kill();
            }
        }

        void CreateTween() {
            if (tween != null) {
                return;
            }
            tween = transform.DOShakePosition(duration);
            tween.autoKill = false;
            tween.playing = autoPlay;
        }

        public void DOPlay() {
            CreateTween();
            tween.Play();
        }

        public void DORestart(bool fromHere = false) {
            CreateTween();
            tween.Restart(fromHere);
        }

        public void DORewindAndPlayNext() {
            DOTweenAnimation[] animations = GetComponents<DOTweenAnimation>();
            foreach (DOTweenAnimation animation in animations) {
                animation.CreateTween();
                animation.tween.Rewind();
            }
            animations[0].tween.Play();
        }
    }
}
