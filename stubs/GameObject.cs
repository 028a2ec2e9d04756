// Stand-in for the Unity engine: GameObject, its components and activation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Any int is kept here; Unity accepts only 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is kept here; Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components) {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            activeSelf = true;
            StandIn.objects.Add(this);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) {
                AddComponent(type);
            }
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake is sent here; Unity also sends OnEnable and OnDisable to behaviours as the
        /// object turns on and off.
        /// </summary>
        public void SetActive(bool value) {
            if (activeSelf != value) {
                activeSelf = value;
                Wake();
                // Deactivating an object stops the coroutines of its behaviours.
                StandIn.coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Fills the serialized UnityEvents left null, as the deserializer does.</summary>
        public Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            foreach (var field in SerializedFields(type)) {
                if (typeof(UnityEventBase).IsAssignableFrom(field.FieldType) && field.GetValue(component) == null) {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour) {
                behaviour.awoken = true;
                StandIn.Send(behaviour, "Awake");
            }
            return component;
        }

        public T GetComponent<T>() {
            foreach (var component in components) {
                if (component is T found) {
                    return found;
                }
            }
            return default;
        }

        /// <summary>Awake, once, for each behaviour below that is now active in the hierarchy.</summary>
        internal void Wake() {
            if (!activeInHierarchy) {
                return;
            }
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray()) {
                if (!behaviour.awoken && !behaviour.destroyed) {
                    behaviour.awoken = true;
                    StandIn.Send(behaviour, "Awake");
                }
            }
            foreach (Transform child in transform) {
                child.gameObject.Wake();
            }
        }
    }
}
