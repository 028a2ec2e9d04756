// Stand-in for the Unity engine: Object, its destruction and cloning, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
    public class Object {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Carried out at the end of the frame.</summary>
        public static void Destroy(Object obj) {
            if (obj) {
                StandIn.toDestroy.Add(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components on live, active objects are searched, so GameObject or ScriptableObject
        /// types find nothing here, unlike Unity.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            StandIn.objects.Where(go => !go.destroyed && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<T>()).ToArray();

        /// <summary>
        /// Clones the whole hierarchy: new components, then their serialized fields copied, with
        /// references inside the hierarchy pointed at the clones. Each clone keeps its own UnityEvents.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(source, null, map);
            foreach (var pair in map) {
                if (pair.Key is Component from) {
                    foreach (var field in SerializedFields(from.GetType())) {
                        if (!typeof(UnityEventBase).IsAssignableFrom(field.FieldType)) {
                            // Values are copied by reference here, so a list or array field is
                            // shared with the original, while Unity's serializer gives the clone
                            // its own copy.
                            var value = field.GetValue(from);
                            field.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out var c) ? c : value);
                        }
                    }
                }
            }
            clone.name = source.name + "(Clone)";
            clone.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.SetActive(parent != null && source.activeSelf);
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent, false);
            foreach (var component in source.components.Where(c => !(c is Transform))) {
                map[component] = go.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform) {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type) {
            for (; type != null && type != typeof(Object); type = type.BaseType) {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // Any field type passes here, while Unity skips types it cannot serialize,
                    // such as dictionaries, leaving them at their initial value on clones.
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) {
                        yield return f;
                    }
                }
            }
        }
    }

    public class ScriptableObject : Object {
        /// <summary>
        /// Only the constructor runs here; Unity's CreateInstance also sends Awake and OnEnable to
        /// the new object.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Component : Object {
        public bool enabled = true;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() {
            for (var t = transform; t != null; t = t.parent) {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found) {
            if (includeInactive || t.gameObject.activeInHierarchy) {
                found.AddRange(t.gameObject.components.OfType<T>());
                foreach (Transform child in t) {
                    Collect(child, includeInactive, found);
                }
            }
        }
    }

    public class MonoBehaviour : Component {
        internal bool awoken, started;

        /// <summary>
        /// Starts even on an inactive object here; Unity refuses with an error that the game object
        /// is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            var coroutine = new Coroutine { owner = this, routine = routine, frame = StandIn.frameCount };
            if (coroutine.Step()) {
                StandIn.coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float waitUntil;

        /// <summary>Runs to the next yield; false once the routine has ended.</summary>
        internal bool Step() {
            if (!routine.MoveNext()) {
                return false;
            }
            waitUntil = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
