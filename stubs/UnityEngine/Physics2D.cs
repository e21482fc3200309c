// Stand-in for UnityEngine.Physics2D (Unity 2D physics): gravity, the layer collision matrix, the fixed step (bodies, push-out, collision and trigger messages), raycasts.
using System.Collections.Generic;

namespace UnityEngine {
    public static class Physics2D {
        public const int DefaultRaycastLayers = -5;
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = true;

        // Colliders this close still touch (a resting body keeps its contact); friction as Unity's default material.
        const float ContactSkin = 0.005f;
        const float Friction = 0.4f;

        class Pair {
            public Collider2D a, b;
            public bool trigger;
        }

        struct Message {
            public Collider2D receiver;
            public string name;
            public object argument;
        }

        static Dictionary<long, Pair> _pairs = new Dictionary<long, Pair>();
        // The layer collision matrix (the project's Physics 2D settings, kept by Reset): bit b of entry a is set
        // when layers a and b never meet.
        static readonly int[] _ignoredLayers = new int[32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
            if (ignore) {
                _ignoredLayers[layer1] |= 1 << layer2;
                _ignoredLayers[layer2] |= 1 << layer1;
            } else {
                _ignoredLayers[layer1] &= ~(1 << layer2);
                _ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        // Called by EngineHost.Reset.
        internal static void Reset() {
            gravity = new Vector2(0f, -9.81f);
            queriesHitTriggers = true;
            _pairs.Clear();
        }

        public static bool Simulate(float step) {
            if (step <= 0f) {
                return false;
            }
            var colliders = ActiveColliders();
            ApplyEffectors(colliders);
            var bodies = new List<Rigidbody2D>();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) {
                if (!body.simulated || body.bodyType == RigidbodyType2D.Static) {
                    continue;
                }
                bodies.Add(body);
                if (body.bodyType == RigidbodyType2D.Dynamic) {
                    // Only translation is simulated: unlike Unity, no linear or angular drag,
                    // angular velocity or torque is applied, and a body's rotation never changes.
                    body.velocity += (gravity * body.gravityScale + body.force / body.mass) * step;
                }
                body.force = Vector2.zero;
                body.velocityBeforeContacts = body.velocity;
                Move(body.transform, body.velocity * step);
            }
            var solids = new List<Collider2D>();
            foreach (var collider in colliders) {
                collider.UpdateShape();
                // Only non-trigger colliders without a dynamic body act as solids, so two dynamic
                // bodies are never pushed apart and pass through each other, unlike in Unity;
                // FindPairs still reports them as touching for the collision message.
                if (!collider.isTrigger && !IsDynamic(collider.body)) {
                    solids.Add(collider);
                }
            }
            foreach (var body in bodies) {
                if (body.bodyType == RigidbodyType2D.Dynamic) {
                    PushOut(body, colliders.FindAll(c => c.body == body && !c.isTrigger), solids);
                }
            }
            SendMessages(FindPairs(colliders));
            return true;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
            var hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) {
                return hits.ToArray();
            }
            foreach (var collider in ActiveColliders()) {
                if (((1 << collider.gameObject.layer) & layerMask) == 0 || (collider.isTrigger && !queriesHitTriggers)) {
                    continue;
                }
                collider.UpdateShape();
                if (Cast(collider.shape, origin, dir, out float t, out Vector2 normal) && t <= distance) {
                    hits.Add(new RaycastHit2D {
                        collider = collider, point = origin + dir * t, normal = normal, distance = t
                    });
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        static List<Collider2D> ActiveColliders() {
            var colliders = new List<Collider2D>();
            foreach (var collider in Object.FindObjectsOfType<Collider2D>()) {
                collider.body = collider.attachedRigidbody;
                if (collider.enabled && (collider.body == null || collider.body.simulated)) {
                    colliders.Add(collider);
                }
            }
            return colliders;
        }

        static bool Meet(Collider2D a, Collider2D b) => (_ignoredLayers[a.gameObject.layer] & (1 << b.gameObject.layer)) == 0;

        static bool IsDynamic(Rigidbody2D body) => body != null && body.bodyType == RigidbodyType2D.Dynamic;

        static bool IsMoving(Rigidbody2D body) => body != null && body.bodyType != RigidbodyType2D.Static;

        static Vector2 VelocityOf(Rigidbody2D body) => IsMoving(body) ? body.velocityBeforeContacts : Vector2.zero;

        static void Move(Transform transform, Vector2 delta) {
            if (delta.x != 0f || delta.y != 0f) {
                Vector3 position = transform.position;
                transform.position = new Vector3(position.x + delta.x, position.y + delta.y, position.z);
            }
        }

        static void ApplyEffectors(List<Collider2D> colliders) {
            foreach (var effector in Object.FindObjectsOfType<PointEffector2D>()) {
                var source = effector.GetComponent<Collider2D>();
                // Unlike Unity, the source collider does not need usedByEffector set, and the
                // effector's collider mask is not looked at; every overlapping dynamic body on any
                // layer is pushed.
                if (!effector.enabled || source == null || !source.enabled) {
                    continue;
                }
                source.UpdateShape();
                var pushed = new HashSet<Rigidbody2D>();
                foreach (var collider in colliders) {
                    var body = collider.body;
                    if (!IsDynamic(body) || collider == source || body == source.attachedRigidbody || pushed.Contains(body)) {
                        continue;
                    }
                    collider.UpdateShape();
                    if (!Near(collider.shape, source.shape, 0f) || Depth(collider.shape, source.shape, out _) <= 0f) {
                        continue;
                    }
                    pushed.Add(body);
                    Vector2 away = (Vector2)body.transform.position - source.shape.center;
                    body.AddForce((away.sqrMagnitude > 1e-8f ? away.normalized : Vector2.up) * effector.forceMagnitude);
                }
            }
        }

        // Pushes a dynamic body out of the solids it overlaps, the largest overlap first, along the smaller overlap axis;
        // the velocity into the surface is removed and friction slows the sliding.
        static void PushOut(Rigidbody2D body, List<Collider2D> own, List<Collider2D> solids) {
            for (int pass = 0; pass < 4; pass++) {
                Collider2D best = null, bestSolid = null;
                float bestArea = -1f;
                foreach (var collider in own) {
                    foreach (var solid in solids) {
                        if (!Meet(collider, solid) || !Near(collider.shape, solid.shape, 0f) || Depth(collider.shape, solid.shape, out _) <= 0f) {
                            continue;
                        }
                        float area = (Mathf.Min(collider.shape.max.x, solid.shape.max.x) - Mathf.Max(collider.shape.min.x, solid.shape.min.x))
                            * (Mathf.Min(collider.shape.max.y, solid.shape.max.y) - Mathf.Max(collider.shape.min.y, solid.shape.min.y));
                        if (area > bestArea) {
                            bestArea = area;
                            best = collider;
                            bestSolid = solid;
                        }
                    }
                }
                if (best == null) {
                    return;
                }
                float depth = Depth(best.shape, bestSolid.shape, out Vector2 normal);
                Move(body.transform, normal * depth);
                foreach (var collider in own) {
                    collider.UpdateShape();
                }
                Vector2 velocity = body.velocity;
                float into = Vector2.Dot(velocity, normal);
                if (into < 0f) {
                    Vector2 along = velocity - normal * into;
                    float speed = along.magnitude, drop = Friction * -into;
                    // The velocity into the surface is always dropped with no bounce, and the same
                    // Friction is used whatever material the colliders have, while Unity takes
                    // friction and bounciness from PhysicsMaterial2D.
                    body.velocity = speed <= drop ? Vector2.zero : along * ((speed - drop) / speed);
                }
            }
        }

        // The touching pairs of this step (a sweep along x): triggers where one side has a moving body,
        // solids where one side is dynamic.
        static Dictionary<long, Pair> FindPairs(List<Collider2D> colliders) {
            var found = new Dictionary<long, Pair>();
            var sorted = new List<Collider2D>(colliders);
            sorted.Sort((x, y) => x.shape.min.x.CompareTo(y.shape.min.x));
            for (int i = 0; i < sorted.Count; i++) {
                var a = sorted[i];
                for (int j = i + 1; j < sorted.Count && sorted[j].shape.min.x <= a.shape.max.x + ContactSkin; j++) {
                    var b = sorted[j];
                    if (a.body == b.body || (!IsMoving(a.body) && !IsMoving(b.body)) || !Meet(a, b)) {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !IsDynamic(a.body) && !IsDynamic(b.body)) {
                        continue;
                    }
                    float skin = trigger ? 0f : ContactSkin;
                    if (Near(a.shape, b.shape, skin) && Depth(a.shape, b.shape, out _) > -skin) {
                        found[Key(a, b)] = new Pair { a = a, b = b, trigger = trigger };
                    }
                }
            }
            return found;
        }

        static long Key(Collider2D a, Collider2D b) {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        static void SendMessages(Dictionary<long, Pair> current) {
            var messages = new List<Message>();
            foreach (var entry in current) {
                var pair = entry.Value;
                bool known = _pairs.TryGetValue(entry.Key, out Pair old) && old.trigger == pair.trigger;
                if (pair.trigger) {
                    string name = known ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    messages.Add(new Message { receiver = pair.a, name = name, argument = pair.b });
                    messages.Add(new Message { receiver = pair.b, name = name, argument = pair.a });
                } else if (!known) {
                    Vector2 min = new Vector2(Mathf.Max(pair.a.shape.min.x, pair.b.shape.min.x), Mathf.Max(pair.a.shape.min.y, pair.b.shape.min.y));
                    Vector2 max = new Vector2(Mathf.Min(pair.a.shape.max.x, pair.b.shape.max.x), Mathf.Min(pair.a.shape.max.y, pair.b.shape.max.y));
                    // One contact at the middle of the two bounding boxes' overlap, where Unity
                    // reports the actual contact points of the shapes.
                    Vector2 point = (min + max) * 0.5f;
                    messages.Add(new Message { receiver = pair.a, name = "OnCollisionEnter2D", argument = MakeCollision(pair.a, pair.b, point) });
                    messages.Add(new Message { receiver = pair.b, name = "OnCollisionEnter2D", argument = MakeCollision(pair.b, pair.a, point) });
                }
            }
            // A pair that ended: Exit to both sides, unless one of them was destroyed.
            foreach (var entry in _pairs) {
                var pair = entry.Value;
                if (pair.trigger && !current.ContainsKey(entry.Key) && pair.a != null && pair.b != null) {
                    messages.Add(new Message { receiver = pair.a, name = "OnTriggerExit2D", argument = pair.b });
                    messages.Add(new Message { receiver = pair.b, name = "OnTriggerExit2D", argument = pair.a });
                }
            }
            _pairs = current;
            foreach (var message in messages) {
                if (message.receiver == null || !message.receiver.gameObject.activeInHierarchy) {
                    continue;
                }
                var target = message.receiver.gameObject;
                var body = message.receiver.attachedRigidbody;
                target.SendMessage(message.name, message.argument, SendMessageOptions.DontRequireReceiver);
                if (body != null && body.gameObject != target) {
                    body.gameObject.SendMessage(message.name, message.argument, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        static Collision2D MakeCollision(Collider2D self, Collider2D other, Vector2 point) {
            return new Collision2D {
                relativeVelocity = VelocityOf(other.body) - VelocityOf(self.body),
                contacts = new[] { new ContactPoint2D { point = point } }
            };
        }

        static bool Near(Shape2D a, Shape2D b, float margin) {
            return a.min.x <= b.max.x + margin && b.min.x <= a.max.x + margin && a.min.y <= b.max.y + margin && b.min.y <= a.max.y + margin;
        }

        // How deep a and b overlap (negative: apart), and the normal from b towards a to push a out along.
        static float Depth(Shape2D a, Shape2D b, out Vector2 normal) {
            if (a.circle && b.circle) {
                Vector2 between = a.center - b.center;
                float distance = between.magnitude;
                normal = distance > 1e-6f ? between / distance : Vector2.up;
                return a.radius + b.radius - distance;
            }
            if (a.circle) {
                return CircleBoxDepth(a, b, out normal);
            }
            if (b.circle) {
                float depth = CircleBoxDepth(b, a, out normal);
                normal = -normal;
                return depth;
            }
            float best = float.MaxValue;
            normal = Vector2.up;
            for (int k = 0; k < 4; k++) {
                Vector2 axis = k == 0 ? a.axisX : k == 1 ? a.axisY : k == 2 ? b.axisX : b.axisY;
                float distance = Vector2.Dot(a.center - b.center, axis);
                float overlap = Reach(a, axis) + Reach(b, axis) - Mathf.Abs(distance);
                if (overlap < best) {
                    best = overlap;
                    normal = distance < 0f ? -axis : axis;
                }
            }
            return best;
        }

        static float Reach(Shape2D box, Vector2 axis) {
            return box.halfX * Mathf.Abs(Vector2.Dot(box.axisX, axis)) + box.halfY * Mathf.Abs(Vector2.Dot(box.axisY, axis));
        }

        static float CircleBoxDepth(Shape2D circle, Shape2D box, out Vector2 normal) {
            Vector2 between = circle.center - box.center;
            float x = Vector2.Dot(between, box.axisX), y = Vector2.Dot(between, box.axisY);
            float nearX = Mathf.Clamp(x, -box.halfX, box.halfX), nearY = Mathf.Clamp(y, -box.halfY, box.halfY);
            if (nearX == x && nearY == y) {
                float insideX = box.halfX - Mathf.Abs(x), insideY = box.halfY - Mathf.Abs(y);
                if (insideX < insideY) {
                    normal = x < 0f ? -box.axisX : box.axisX;
                    return insideX + circle.radius;
                }
                normal = y < 0f ? -box.axisY : box.axisY;
                return insideY + circle.radius;
            }
            Vector2 outside = between - box.axisX * nearX - box.axisY * nearY;
            float distance = outside.magnitude;
            normal = outside / distance;
            return circle.radius - distance;
        }

        // Ray against a shape: a ray starting inside hits at 0 with the normal against the ray.
        static bool Cast(Shape2D shape, Vector2 origin, Vector2 direction, out float t, out Vector2 normal) {
            Vector2 from = origin - shape.center;
            normal = -direction;
            t = 0f;
            if (shape.circle) {
                float b = Vector2.Dot(from, direction), c = Vector2.Dot(from, from) - shape.radius * shape.radius;
                if (c <= 0f) {
                    return true;
                }
                float discriminant = b * b - c;
                if (discriminant < 0f) {
                    return false;
                }
                t = -b - Mathf.Sqrt(discriminant);
                normal = (from + direction * t) / shape.radius;
                return t >= 0f;
            }
            float tMax = float.PositiveInfinity;
            for (int k = 0; k < 2; k++) {
                Vector2 axis = k == 0 ? shape.axisX : shape.axisY;
                float half = k == 0 ? shape.halfX : shape.halfY;
                float o = Vector2.Dot(from, axis), d = Vector2.Dot(direction, axis);
                if (Mathf.Abs(d) < 1e-9f) {
                    if (Mathf.Abs(o) > half) {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half - o) / d, t2 = (half - o) / d;
                if (t1 > t2) {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > t) {
                    t = t1;
                    normal = d > 0f ? -axis : axis;
                }
                tMax = Mathf.Min(tMax, t2);
                if (t > tMax) {
                    return false;
                }
            }
            return true;
        }
    }
}
