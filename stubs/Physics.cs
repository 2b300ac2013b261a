// Stand-in for the Unity engine's physics (Rigidbody, colliders, Physics.SphereCast, triggers),
// written from what src/ calls: every collider is taken as a sphere of its radius around its center.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Rigidbody : Component {
        public Vector3 velocity;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force) {
            velocity = velocity + force * Time.fixedDeltaTime;
        }
    }

    public enum RigidbodyConstraints {
        None = 0,
        FreezeRotation = 112
    }

    public class Collider : Behaviour {
        public bool isTrigger;
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 worldCenter { get { return transform.position + transform.rotation * center; } }

        /// <summary>The object of the rigidbody that the collider belongs to, else its own.</summary>
        internal GameObject body {
            get {
                for (Transform t = transform; t is not null; t = t.parent) {
                    if (t.GetComponent<Rigidbody>() != null) {
                        return t.gameObject;
                    }
                }
                return gameObject;
            }
        }
    }

    public class CapsuleCollider : Collider {
        public float height = 2;
    }

    public class SphereCollider : Collider {
    }

    public struct Ray {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) {
            this.origin = origin;
            direction.Normalize();
            this.direction = direction;
        }
    }

    public struct RaycastHit {
        public Collider collider { get; internal set; }
    }

    public static class Physics {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>The nearest collider on a layer in the mask that the sphere, swept along the ray
        /// for maxDistance, touches.</summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (Collider c in Engine.Live<Collider>()) {
                float along = Mathf.Clamp(Vector3.Dot(c.worldCenter - ray.origin, ray.direction), 0, maxDistance);
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && along < nearest
                    && Vector3.Distance(ray.origin + ray.direction * along, c.worldCenter) <= radius + c.radius) {
                    nearest = along;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>One physics step: bodies move by their velocity, and OnTriggerEnter goes to both
        /// sides where a collider first overlaps a trigger.</summary>
        internal static void Step() {
            foreach (Rigidbody body in Engine.Live<Rigidbody>().Where(b => !b.isKinematic)) {
                body.transform.position = body.transform.position + body.velocity * Time.fixedDeltaTime;
            }
            Collider[] all = Engine.Live<Collider>().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++) {
                for (int j = i + 1; j < all.Length; j++) {
                    Collider a = all[i], b = all[j];
                    if ((a.isTrigger || b.isTrigger) && Vector3.Distance(a.worldCenter, b.worldCenter) <= a.radius + b.radius) {
                        now.Add((a, b));
                        if (!touching.Contains((a, b))) {
                            Engine.SendAll(a.body, "OnTriggerEnter", b);
                            Engine.SendAll(b.body, "OnTriggerEnter", a);
                        }
                    }
                }
            }
            touching = now;
        }
    }
}
