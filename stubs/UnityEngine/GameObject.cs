// Stands in for Unity's GameObject, Component, MonoBehaviour and Transform: written from what the game's scripts call.
// There is no hierarchy: an object's transform is its world transform, and "in children" means the object itself.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class GameObject {
        public string name;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            return (T)AddComponent(typeof(T));
        }

        // A RectTransform takes the place of the object's Transform, as in Unity.
        public Component AddComponent(Type type) {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (component is Transform t) {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            foreach (Component component in components) {
                if (component is T found) return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>() {
            return GetComponent<T>();
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            return PlayerLoop.objects.Find(o => o.tag == tag);
        }
    }

    public class Component {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class MonoBehaviour : Component {
        internal bool started;
    }

    public class Transform : Component {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Quaternion localRotation {
            get { return rotation; }
            set { rotation = value; }
        }

        // Turns the object about a world axis through a point: both its position and its rotation.
        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        // Turns the object about an axis of its own space.
        public void Rotate(Vector3 axis, float angle) {
            rotation = rotation * Quaternion.AngleAxis(angle, axis);
        }
    }

    public class RectTransform : Transform {
    }
}
