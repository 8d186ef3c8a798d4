/*
 * Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
 * MonoBehaviour, ScriptableObject. Objects, components and their hierarchy are kept in memory;
 * Instantiate clones a hierarchy with its field values, pointing references inside it at the
 * clones. Assets (prefabs, ScriptableObjects) are never live. Nothing is drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        /// <summary>
        /// Destruction happens at once here, and a Component passed in is left untouched. Unity
        /// defers destruction to the end of the frame and also removes single components.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.DestroyHierarchy();
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Host.Objects.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var component in go.components)
                {
                    if (component is T found)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The body is empty here, so the object keeps its scene and Host.UnloadScene of that scene
        /// still destroys it. Unity keeps such an object across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        private static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) where T : Object
        {
            // Only a GameObject or a Component can be cloned here. Any other Object, such as a
            // ScriptableObject, fails this cast, while Unity copies it.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var sources = new List<GameObject>();
            Collect(source, map, sources);
            foreach (var pair in map.ToArray())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            var root = (GameObject)map[source];
            root.transform.parentTransform = null;
            root.isAsset = false;
            root.scene = Host.CurrentScene;
            if (position.HasValue)
            {
                root.transform.localPosition = position.Value;
                root.transform.localRotation = rotation.Value;
            }
            if (parent != null)
            {
                root.transform.SetParent(parent, worldPositionStays);
            }
            foreach (var go in sources)
            {
                var clone = (GameObject)map[go];
                // Every clone keeps its source's name here. Unity appends "(Clone)" to the root's
                // name.
                clone.name = go.name;
                Host.Objects.Add(clone);
            }
            Host.AwakeHierarchy(root);
            return (T)map[original];
        }

        private static void Collect(GameObject go, Dictionary<Object, Object> map, List<GameObject> sources)
        {
            sources.Add(go);
            map[go] = (Object)RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
            foreach (var component in go.components)
            {
                map[component] = (Object)RuntimeHelpers.GetUninitializedObject(component.GetType());
            }
            foreach (var child in go.transform.children)
            {
                Collect(child.gameObject, map, sources);
            }
        }

        /// <summary>
        /// Every instance field is copied here, private ones included, onto objects made without
        /// running constructors or field initializers. Unity copies only serialized fields and
        /// leaves the rest at their initial values.
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
            if (to is MonoBehaviour behaviour)
            {
                behaviour.awoken = false;
                behaviour.started = false;
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out var clone) ? clone : obj;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        internal string scene;

        public Transform transform { get; internal set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = Host.CurrentScene;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            Host.Objects.Add(this);
            foreach (var type in components)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool IsLive => !destroyed && !Root.isAsset;

        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;

        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                Host.AwakeHierarchy(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Host.AwakeHierarchy(this);
            return component;
        }

        private void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            CollectInChildren(found);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found)
        {
            if (!activeInHierarchy && transform.parent != null)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children)
            {
                child.gameObject.CollectInChildren(found);
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent here, unlike Unity.
        /// </summary>
        internal void DestroyHierarchy()
        {
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.DestroyHierarchy();
            }
            transform.parent?.children.Remove(transform);
            destroyed = true;
            foreach (var component in components)
            {
                component.destroyed = true;
            }
            Host.Objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
    }

    /// <summary>An asset holding data: never live, gets no messages.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
