// Stand-in for TouchScript's gestures (touch input library): components that recognise press, release, tap, double
// tap, long press and pan/pinch from the touches the TouchManager hands them (every active gesture gets every touch).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Gestures {
    /// <summary>
    /// Gestures here never block each other, so a press, a tap and a pan on one object can all fire
    /// from the same touches. TouchScript instead, by default, makes a gesture fail when another
    /// gesture that is not marked friendly to it starts; the LongPressGesture reset of
    /// TransformGesture is the only such interplay in this stub.
    /// </summary>
    public abstract class Gesture : MonoBehaviour {
        internal const float DistanceLimit = 25;
        [NonSerialized] internal readonly List<TouchPoint> activeTouches = new List<TouchPoint>();

        [field: NonSerialized]
        public Vector2 ScreenPosition { get; protected set; }

        internal void TouchDown(TouchPoint touch) {
            activeTouches.Add(touch);
            OnTouchDown(touch);
        }

        internal void TouchMove(TouchPoint touch) {
            if (activeTouches.Contains(touch)) {
                OnTouchMove(touch);
            }
        }

        internal void TouchUp(TouchPoint touch) {
            if (activeTouches.Remove(touch)) {
                OnTouchUp(touch);
            }
        }

        internal virtual void OnTouchDown(TouchPoint touch) {
        }

        internal virtual void OnTouchMove(TouchPoint touch) {
        }

        internal virtual void OnTouchUp(TouchPoint touch) {
        }

        internal virtual void FrameEnded() {
        }

        internal virtual void ResetGesture() {
            activeTouches.Clear();
        }

        void OnDisable() {
            ResetGesture();
        }

        internal void Fire(EventHandler<EventArgs> handler) {
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }
    }

    // Fires when the first touch goes down.
    public class PressGesture : Gesture {
        public event EventHandler<EventArgs> Pressed;

        internal override void OnTouchDown(TouchPoint touch) {
            if (activeTouches.Count == 1) {
                ScreenPosition = touch.Position;
                Fire(Pressed);
            }
        }
    }

    // Fires when the last touch goes up.
    public class ReleaseGesture : Gesture {
        public event EventHandler<EventArgs> Released;

        internal override void OnTouchUp(TouchPoint touch) {
            if (activeTouches.Count == 0) {
                ScreenPosition = touch.Position;
                Fire(Released);
            }
        }
    }

    // A tap: one touch down and up within 0.5 s, moved less than 25 px. Taps of a series follow each other
    // within 0.4 s (from one's up to the next one's down), 50 px apart at most.
    public class TapGesture : Gesture {
        const float TimeLimit = 0.5f, TapInterval = 0.4f, TapDistance = 50;
        public int NumberOfTapsRequired { get; set; } = 1;
        public event EventHandler<EventArgs> Tapped;
        [NonSerialized] int tapsDone;
        [NonSerialized] bool failed;
        [NonSerialized] float downTime, lastTapTime;
        [NonSerialized] Vector2 downPosition, firstTapPosition;

        internal override void OnTouchDown(TouchPoint touch) {
            if (activeTouches.Count > 1) {
                failed = true;
                return;
            }
            if (tapsDone > 0 && (touch.time - lastTapTime > TapInterval || (touch.Position - firstTapPosition).magnitude > TapDistance)) {
                tapsDone = 0;
            }
            failed = false;
            downTime = touch.time;
            downPosition = touch.Position;
        }

        internal override void OnTouchMove(TouchPoint touch) {
            if ((touch.Position - downPosition).magnitude > DistanceLimit) {
                failed = true;
            }
        }

        internal override void OnTouchUp(TouchPoint touch) {
            if (activeTouches.Count > 0) {
                return;
            }
            if (failed || touch.time - downTime > TimeLimit || (touch.Position - downPosition).magnitude > DistanceLimit) {
                tapsDone = 0;
                return;
            }
            if (tapsDone == 0) {
                firstTapPosition = touch.Position;
            }
            tapsDone++;
            lastTapTime = touch.time;
            if (tapsDone >= NumberOfTapsRequired) {
                tapsDone = 0;
                ScreenPosition = touch.Position;
                Fire(Tapped);
            }
        }

        internal override void ResetGesture() {
            base.ResetGesture();
            tapsDone = 0;
        }
    }

    // One touch held for a second (unscaled time), moved less than 25 px.
    public class LongPressGesture : Gesture {
        const float TimeToPress = 1;
        public event EventHandler<EventArgs> LongPressed;
        [NonSerialized] bool waiting;
        [NonSerialized] float downTime;

        internal override void OnTouchDown(TouchPoint touch) {
            waiting = activeTouches.Count == 1;
            downTime = touch.time;
            ScreenPosition = touch.Position;
        }

        internal override void OnTouchMove(TouchPoint touch) {
            if ((touch.Position - ScreenPosition).magnitude > DistanceLimit) {
                waiting = false;
            }
        }

        internal override void OnTouchUp(TouchPoint touch) {
            waiting = false;
        }

        internal override void FrameEnded() {
            if (waiting && Time.unscaledTime - downTime >= TimeToPress - 0.001f) {
                waiting = false;
                Fire(LongPressed);
                // A recognised long press keeps its touches from panning or pinching
                foreach (var transformGesture in GetComponents<TransformGesture>()) {
                    transformGesture.ResetGesture();
                }
            }
        }

        internal override void ResetGesture() {
            base.ResetGesture();
            waiting = false;
        }
    }

    // Pan and pinch: starts when the touches' centre has moved 5 px or their spread 2 %; then each frame with movement:
    // the centre's movement in world units (Camera.main) and the first two touches' distance ratio. Completed when the
    // last touch goes up, keeping the last deltas.
    public class TransformGesture : Gesture {
        const float ScreenThreshold = 5, ScaleThreshold = 0.02f;
        public event EventHandler<EventArgs> TransformStarted, Transformed, TransformCompleted;
        [field: NonSerialized]
        public Vector3 DeltaPosition { get; private set; }
        [field: NonSerialized]
        public float DeltaScale { get; private set; } = 1;
        [NonSerialized] bool began, changed;
        [NonSerialized] Vector2 screenMoved;
        [NonSerialized] Vector3 worldMoved;
        [NonSerialized] float scaled = 1;

        /// <summary>
        /// Only the move and the spread of the touches are tracked, so twisting two touches gives
        /// no rotation, unlike TouchScript's TransformGesture, which also reports DeltaRotation.
        /// </summary>
        internal override void OnTouchMove(TouchPoint touch) {
            int count = activeTouches.Count;
            Camera camera = Camera.main;
            Vector3 worldDelta = camera.ScreenToWorldPoint(touch.Position) - camera.ScreenToWorldPoint(touch.PreviousPosition);
            worldMoved += worldDelta / count;
            screenMoved += (touch.Position - touch.PreviousPosition) / count;
            int index = activeTouches.IndexOf(touch);
            if (count >= 2 && index < 2) {
                Vector2 other = activeTouches[1 - index].Position;
                float before = (touch.PreviousPosition - other).magnitude;
                if (before > 0) {
                    scaled *= (touch.Position - other).magnitude / before;
                }
            }
            changed = true;
        }

        internal override void OnTouchUp(TouchPoint touch) {
            if (activeTouches.Count > 0) {
                return;
            }
            if (began) {
                FrameEnded();
                Fire(TransformCompleted);
            }
            ResetGesture();
        }

        internal override void FrameEnded() {
            if (!changed) {
                return;
            }
            if (!began) {
                if (screenMoved.magnitude < ScreenThreshold && Math.Abs(scaled - 1) < ScaleThreshold) {
                    return;
                }
                began = true;
                Fire(TransformStarted);
            }
            changed = false;
            DeltaPosition = worldMoved;
            DeltaScale = scaled;
            worldMoved = Vector3.zero;
            scaled = 1;
            Fire(Transformed);
        }

        internal override void ResetGesture() {
            base.ResetGesture();
            began = false;
            changed = false;
            screenMoved = Vector2.zero;
            worldMoved = Vector3.zero;
            scaled = 1;
        }
    }
}
