// Stand-in for the Unity engine's animation, rendering and navigation parts that src/ calls
// (Animator, SkinnedMeshRenderer, Material, Texture, NavMeshAgent). There are no clips, meshes or
// baked navigation mesh: the host lists each state's animation events, and agents walk in
// straight lines on the ground.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// One state at a time: Play, or a bool parameter turned true, starts the state of that name and
    /// drops the running one with its pending events. Time runs in seconds from the start.
    /// </summary>
    public class Animator : Behaviour {
        readonly Dictionary<string, List<(float time, string function)>> events = new Dictionary<string, List<(float, string)>>();
        Dictionary<string, bool> bools;
        Dictionary<string, float> floats;
        string state;
        float time;
        int next, run;

        /// <summary>No clip moves the root.</summary>
        public Vector3 deltaPosition { get { return Vector3.zero; } }

        /// <summary>For the host: the state calls the method on its object when its time reaches time.</summary>
        public void AddEvent(string stateName, float time, string function) {
            if (!events.TryGetValue(stateName, out var list)) {
                events[stateName] = list = new List<(float, string)>();
            }
            list.Add((time, function));
            list.Sort();
        }

        public void Play(string stateName, int layer, float normalizedTime) {
            state = stateName;
            time = normalizedTime;
            next = 0;
            run++;
        }

        public void SetBool(string name, bool value) {
            bools ??= new Dictionary<string, bool>();
            bools.TryGetValue(name, out bool was);
            bools[name] = value;
            if (value && !was) {
                Play(name, -1, 0);
            }
        }

        public void SetFloat(string name, float value, float dampTime, float deltaTime) {
            floats ??= new Dictionary<string, float>();
            floats.TryGetValue(name, out float current);
            floats[name] = current + (value - current) * (dampTime > 0 ? Mathf.Clamp01(deltaTime / dampTime) : 1);
        }

        internal void Step() {
            time += Time.deltaTime;
            if (state != null && events.TryGetValue(state, out var list)) {
                int thisRun = run;
                while (thisRun == run && next < list.Count && list[next].time <= time) {
                    Engine.SendAll(gameObject, list[next++].function);
                }
            }
            Engine.SendAll(gameObject, "OnAnimatorMove");
        }
    }

    public class Texture : Object {
    }

    public class Material : Object {
        public Texture mainTexture;
    }

    public class SkinnedMeshRenderer : Behaviour {
        Material own;
        SkinnedMeshRenderer owner;

        /// <summary>Each renderer, a copied one too, makes its own copy of its material on first use.</summary>
        public Material material {
            get {
                if (!ReferenceEquals(owner, this)) {
                    own = new Material { mainTexture = own?.mainTexture };
                    owner = this;
                }
                return own;
            }
        }
    }

    public class NavMeshAgent : Behaviour {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updatePosition = true;
        public bool updateRotation = true;
        bool hasPath;
        Vector3 destination;

        public bool SetDestination(Vector3 target) {
            destination = target;
            hasPath = true;
            return true;
        }

        /// <summary>Toward the destination at speed on the ground; zero within stoppingDistance.</summary>
        public Vector3 desiredVelocity {
            get {
                Vector3 way = Way();
                float left = way.magnitude;
                return hasPath && left > stoppingDistance ? way * (speed / left) : Vector3.zero;
            }
        }

        Vector3 Way() {
            Vector3 way = destination - transform.position;
            way.y = 0;
            return way;
        }

        /// <summary>Moves the transform along desiredVelocity, no nearer than stoppingDistance, and
        /// keeps it on the ground at the destination's height.</summary>
        internal void Step() {
            Vector3 velocity = desiredVelocity;
            if (!updatePosition || velocity.magnitude == 0) {
                return;
            }
            float step = System.Math.Min(speed * Time.deltaTime, Way().magnitude - stoppingDistance);
            Vector3 p = transform.position + velocity * (step / speed);
            p.y = destination.y;
            transform.position = p;
            if (updateRotation) {
                transform.LookAt(p + velocity);
            }
        }
    }
}
