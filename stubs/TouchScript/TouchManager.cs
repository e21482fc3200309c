// Stand-in for TouchScript's TouchManager (touch input library): takes the host's touches (screen pixels, (0,0) at the
// bottom left), stamps them with the unscaled time, and each frame hands them to the active gestures from one hidden
// object kept across scenes ("TouchScript", made again when it has been destroyed).
using System;
using System.Collections.Generic;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;

namespace TouchScript {
    public class TouchPoint {
        public Vector2 Position { get; internal set; }
        public Vector2 PreviousPosition { get; internal set; }
        internal float time;

        internal TouchPoint(Vector2 position) {
            Position = position;
            PreviousPosition = position;
        }
    }

    public class TouchEventArgs : EventArgs {
        public IList<TouchPoint> Touches { get; private set; }

        internal TouchEventArgs(IList<TouchPoint> touches) {
            Touches = touches;
        }
    }

    public sealed class TouchManager : MonoBehaviour {
        enum Phase { Down, Move, Up }

        struct HostTouch {
            public Phase phase;
            public int id;
            public Vector2 position;
            public float time;
        }

        static TouchManager instance;
        [NonSerialized] readonly List<HostTouch> pending = new List<HostTouch>();
        [NonSerialized] readonly Dictionary<int, TouchPoint> touches = new Dictionary<int, TouchPoint>();

        public event EventHandler<TouchEventArgs> TouchesMoved;

        public static TouchManager Instance {
            get {
                if (instance == null) {
                    GameObject runner = new GameObject("TouchScript");
                    DontDestroyOnLoad(runner);
                    instance = runner.AddComponent<TouchManager>();
                }
                return instance;
            }
        }

        public static void HostTouchDown(int id, Vector2 screenPosition) {
            Queue(Phase.Down, id, screenPosition);
        }

        public static void HostTouchMove(int id, Vector2 screenPosition) {
            Queue(Phase.Move, id, screenPosition);
        }

        public static void HostTouchUp(int id, Vector2 screenPosition) {
            Queue(Phase.Up, id, screenPosition);
        }

        static void Queue(Phase phase, int id, Vector2 screenPosition) {
            Instance.pending.Add(new HostTouch { phase = phase, id = id, position = screenPosition, time = Time.unscaledTime });
        }

        void Update() {
            if (this != instance || (pending.Count == 0 && touches.Count == 0)) {
                return;
            }
            // Fewer taps first: a single tap is known before the double tap that it completes.
            List<Gesture> gestures = FindObjectsOfType<Gesture>()
                .OrderBy(gesture => gesture is TapGesture tap ? tap.NumberOfTapsRequired : 0).ToList();
            HostTouch[] arrived = pending.ToArray();
            pending.Clear();
            foreach (HostTouch host in arrived) {
                TouchPoint touch;
                if (host.phase == Phase.Down) {
                    touch = new TouchPoint(host.position);
                    touches[host.id] = touch;
                } else if (!touches.TryGetValue(host.id, out touch)) {
                    continue;
                }
                touch.PreviousPosition = touch.Position;
                touch.Position = host.position;
                touch.time = host.time;
                if (host.phase == Phase.Up) {
                    touches.Remove(host.id);
                }
                foreach (Gesture gesture in gestures) {
                    if (!gesture.isActiveAndEnabled) {
                        continue;
                    }
                    if (host.phase == Phase.Down) {
                        gesture.TouchDown(touch);
                    } else if (host.phase == Phase.Move) {
                        gesture.TouchMove(touch);
                    } else {
                        gesture.TouchUp(touch);
                    }
                }
                // Raised once for each moved touch with a one-touch list, whereas TouchScript
                // raises TouchesMoved once per frame with all the touches that moved.
                if (host.phase == Phase.Move && TouchesMoved != null) {
                    TouchesMoved(this, new TouchEventArgs(new[] { touch }));
                }
            }
            foreach (Gesture gesture in gestures) {
                if (gesture.isActiveAndEnabled) {
                    gesture.FrameEnded();
                }
            }
        }
    }
}
