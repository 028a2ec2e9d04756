// Stand-in for the Unity engine: bodies, box colliders, contacts, raycasts; no collision response or joints.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component {
        private Vector3 currentVelocity;
        /// <summary>
        /// Stored only; Step never rotates a body by it, while Unity does.
        /// </summary>
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;

        /// <summary>As the engine does, a value that is not a finite number is refused with an error.</summary>
        public Vector3 velocity {
            get => currentVelocity;
            set {
                if (float.IsFinite(value.x) && float.IsFinite(value.y) && float.IsFinite(value.z)) {
                    currentVelocity = value;
                } else {
                    System.Console.Error.WriteLine("Rigidbody.velocity assign attempt for '" + name + "' is not valid. Input velocity is " + value + ".");
                }
            }
        }

        public void AddForce(Vector3 force, ForceMode mode) {
            if (!isKinematic) {
                var perMass = mode == ForceMode.Force || mode == ForceMode.Impulse ? force / mass : force;
                // Force and Acceleration change velocity at once by one fixed step here; Unity
                // accumulates them and applies them at the next physics step.
                velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? perMass : perMass * Time.fixedDeltaTime;
            }
        }
    }

    public class Collider : Component {
        public bool isTrigger;
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world box around the collider's 8 corners.</summary>
        internal (Vector3 min, Vector3 max) WorldBox() {
            // Contacts and raycasts use this axis-aligned box, so a rotated collider is tested
            // larger than Unity's oriented box.
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++) {
                var corner = transform.TransformPoint(center + Vector3.Scale(size * 0.5f,
                    new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
                min = Physics.Min(min, corner);
                max = Physics.Max(max, corner);
            }
            return (min, max);
        }
    }

    public struct ContactPoint {
        public Vector3 point;
    }

    public class Collision {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public class Joint : Component {
        public Rigidbody connectedBody;
        public Vector3 axis;
        public Vector3 anchor;
        public Vector3 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }

    public class SpringJoint : Joint {
        public float spring;
        public float damper;
    }

    public class HingeJoint : Joint { }

    public static class Physics {
        /// <summary>
        /// Fixed here; Unity's Physics.gravity has the same default but can be set.
        /// </summary>
        private static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        private class Body {
            public BoxCollider collider;
            public Rigidbody body;
            public Vector3 min, max;
        }

        private static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        private static List<Body> Colliders() =>
            Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled).Select(c => {
                var (min, max) = c.WorldBox();
                return new Body { collider = c, body = c.GetComponentInParent<Rigidbody>(), min = min, max = max };
            }).ToList();

        /// <summary>Moves the free bodies, then sends the messages of the pairs that start or stop touching.</summary>
        internal static void Step(float dt) {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>()) {
                // A body with a Joint stays put here, while Unity still moves it under gravity and
                // forces within the joint's limits.
                if (!body.isKinematic && body.GetComponent<Joint>() == null) {
                    if (body.useGravity) {
                        body.velocity += gravity * dt;
                    }
                    body.transform.position += body.velocity * dt;
                }
            }

            var all = Colliders();
            var now = new Dictionary<(BoxCollider, BoxCollider), (Body, Body)>();
            for (int i = 0; i < all.Count; i++) {
                for (int j = i + 1; j < all.Count; j++) {
                    Body a = all[i], b = all[j];
                    if ((a.body != null || b.body != null) && a.body != b.body && Overlap(a, b)) {
                        now[(a.collider, b.collider)] = (a, b);
                    }
                }
            }
            foreach (var pair in now) {
                if (!touching.Contains(pair.Key)) {
                    Enter(pair.Value.Item1, pair.Value.Item2);
                }
            }
            // Only OnTriggerExit is sent on parting; Unity also sends OnCollisionExit, plus
            // OnTriggerStay and OnCollisionStay while a pair keeps touching.
            foreach (var (a, b) in touching) {
                if (!now.ContainsKey((a, b)) && (a.isTrigger || b.isTrigger) && Live(a) && Live(b)) {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            }
            touching = new HashSet<(BoxCollider, BoxCollider)>(now.Keys);
        }

        private static bool Live(BoxCollider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        private static bool Overlap(Body a, Body b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

        private static void Enter(Body a, Body b) {
            if (a.collider.isTrigger || b.collider.isTrigger) {
                Send(a.collider, "OnTriggerEnter", b.collider);
                Send(b.collider, "OnTriggerEnter", a.collider);
            } else if ((a.body != null && !a.body.isKinematic) || (b.body != null && !b.body.isKinematic)) {
                // One contact at the middle of the boxes' overlap; Unity reports the actual
                // contact points between the shapes.
                var contact = new ContactPoint { point = (Max(a.min, b.min) + Min(a.max, b.max)) * 0.5f };
                Send(a.collider, "OnCollisionEnter", new Collision { gameObject = b.collider.gameObject, contacts = new[] { contact } });
                Send(b.collider, "OnCollisionEnter", new Collision { gameObject = a.collider.gameObject, contacts = new[] { contact } });
            }
        }

        internal static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
        internal static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));

        /// <summary>To the collider's object and, when different, to its Rigidbody's object.</summary>
        private static void Send(BoxCollider to, string message, object arg) {
            var body = to.GetComponentInParent<Rigidbody>();
            foreach (var go in new[] { to.gameObject, body?.gameObject }.Where(g => g != null).Distinct()) {
                foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray()) {
                    StandIn.Send(behaviour, message, arg);
                }
            }
        }

        /// <summary>The nearest collider box on a layer of the mask that the ray enters.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = default;
            var dir = direction.normalized;
            bool hit = false;
            foreach (var c in Colliders().Where(c => (layerMask & (1 << c.collider.gameObject.layer)) != 0)) {
                float near = float.MinValue, far = float.MaxValue;
                int axis = 0;
                for (int i = 0; i < 3; i++) {
                    float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
                    float d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
                    float lo = i == 0 ? c.min.x : i == 1 ? c.min.y : c.min.z;
                    float hi = i == 0 ? c.max.x : i == 1 ? c.max.y : c.max.z;
                    if (Mathf.Abs(d) < 1e-8f) {
                        if (o < lo || o > hi) {
                            far = -1;
                        }
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (Mathf.Min(t1, t2) > near) {
                        near = Mathf.Min(t1, t2);
                        axis = i;
                    }
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (near >= 0 && near <= far && near <= maxDistance && (!hit || near < hitInfo.distance)) {
                    float sign = (axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z) > 0 ? -1 : 1;
                    var normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
                    hitInfo = new RaycastHit { point = origin + dir * near, normal = normal, distance = near, collider = c.collider };
                    hit = true;
                }
            }
            return hit;
        }
    }
}
