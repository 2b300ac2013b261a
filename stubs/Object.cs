// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and the inspector attributes), written from what src/ and the example
// call. The frame loop that drives these objects is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        public string name;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) {
            bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        /// <summary>
        /// Plain reference equality, so a destroyed object's Equals(null) is false in this stub,
        /// unlike Unity, whose Equals treats a destroyed object like null just as == does.
        /// </summary>
        public override bool Equals(object other) {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public static Object Instantiate(Object original) {
            Transform t = Owner(original).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        /// <summary>
        /// Copies the original's object with its children and components; references inside the
        /// copy to the original's own parts point at the copy's parts.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(Owner(original), null, copies);
            foreach (Object o in copies.Values) {
                if (o is Component c && !(c is Transform)) {
                    Repoint(c, copies);
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake();
            return (T)copies[original];
        }

        public static void Destroy(Object obj) {
            if (obj is not null) {
                Engine.doomed.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target) {
            Owner(target).kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return Engine.Live<T>().ToArray();
        }

        static GameObject Owner(Object o) {
            return o as GameObject ?? ((Component)o).gameObject;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
            // The copy keeps the original's name here, unlike Unity, which appends "(Clone)" to
            // the name of an instantiated object.
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.Attach(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component c in original.components) {
                if (c is Transform) {
                    continue;
                }
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                if (k is MonoBehaviour b) {
                    b.awoken = b.started = false;
                }
                copy.components.Add(k);
                copies[c] = k;
            }
            foreach (Transform child in original.transform.children) {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        static void Repoint(Component c, Dictionary<Object, Object> copies) {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object value = f.GetValue(c);
                    if (value is Object o && copies.TryGetValue(o, out Object copy)) {
                        f.SetValue(c, copy);
                    }
                    else if (value is Object[] list) {
                        var array = (Object[])list.Clone();
                        bool moved = false;
                        for (int i = 0; i < array.Length; i++) {
                            if (array[i] is not null && copies.TryGetValue(array[i], out copy)) {
                                array[i] = copy;
                                moved = true;
                            }
                        }
                        if (moved) {
                            f.SetValue(c, array);
                        }
                    }
                }
            }
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes in this stub; Unity also calls OnEnable or OnDisable on the
        /// object's behaviours when the active state changes.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            // No Awake is called here, unlike Unity, which calls Awake during AddComponent when
            // the object is active.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T t) {
                    return t;
                }
            }
            return default;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() {
            return InChildren<T>(gameObject);
        }

        static T InChildren<T>(GameObject g) {
            T found = g.activeInHierarchy ? g.GetComponent<T>() : default;
            foreach (Transform child in g.transform.children) {
                if (found != null) {
                    break;
                }
                found = InChildren<T>(child.gameObject);
            }
            return found;
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) {
            Engine.Run(this, routine);
        }
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting the parent keeps the world position and rotation, as in the engine.</summary>
        public Transform parent {
            get { return parentTransform; }
            set {
                Vector3 p = position;
                Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
            }
        }

        internal void Attach(Transform p) {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        public Vector3 position {
            get { return parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation {
            get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public int childCount { get { return children.Count; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Transform GetChild(int index) {
            return children[index];
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) {
            localRotation = localRotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
        }

        public void LookAt(Vector3 worldPosition) {
            Vector3 direction = worldPosition - position;
            if (direction.magnitude > 1e-5f) {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        public Vector3 InverseTransformDirection(Vector3 direction) {
            return Quaternion.Inverse(rotation) * direction;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute {
        /// <summary>
        /// The bounds are dropped in this stub; Unity's RangeAttribute keeps them in its min and
        /// max fields.
        /// </summary>
        public RangeAttribute(float min, float max) {
        }
    }
}
