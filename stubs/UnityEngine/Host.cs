/*
 * Stand-in for the Unity player's frame loop (not a Unity API): it builds registered scenes, sends
 * the messages Awake, Start and Update, advances tweens, delivers the mouse messages that Unity's
 * physics raycast would send, makes prefabs and clears everything between runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        private static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static int _building;

        internal static List<GameObject> Objects = new List<GameObject>();
        internal static string CurrentScene = "Main";

        /// <summary>Game time a frame lasts, in seconds.</summary>
        internal static float FrameLength = 1f / 30f;

        /// <summary>The file PlayerPrefs are kept in; null keeps them in memory alone.</summary>
        public static string PrefsPath
        {
            set => PlayerPrefs.Open(value);
        }

        /// <summary>Exceptions thrown by the game's messages and callbacks: logged, and the run goes on, as in Unity.</summary>
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        public static void RegisterScene(string name, Action build)
        {
            _sceneBuilders[name] = build;
        }

        /// <summary>Builds a scene: objects made by the builder belong to it; their Awakes wait until it is built.</summary>
        public static void LoadScene(string name)
        {
            var previous = CurrentScene;
            CurrentScene = name;
            Build(_sceneBuilders[name]);
            CurrentScene = previous;
        }

        internal static void UnloadScene(string name)
        {
            foreach (var go in Objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && go.scene == name)
                {
                    go.DestroyHierarchy();
                }
            }
        }

        /// <summary>Runs a builder of objects or assets; the Awakes of live objects wait until it returns.</summary>
        public static void Build(Action build)
        {
            _building++;
            try
            {
                build();
            }
            finally
            {
                _building--;
            }
            foreach (var go in Objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    AwakeHierarchy(go);
                }
            }
        }

        /// <summary>Makes a prefab: an asset root that is never live; its clones are.</summary>
        public static GameObject MakePrefab(string name, params Type[] components)
        {
            _building++;
            try
            {
                var prefab = new GameObject(name, components);
                prefab.isAsset = true;
                return prefab;
            }
            finally
            {
                _building--;
            }
        }

        /// <summary>Registers an asset under a Resources path ("Tables/Default").</summary>
        public static void RegisterAsset(string path, Object asset)
        {
            Resources.Assets.Add((path, asset));
        }

        /// <summary>Runs one frame: Start where pending, Update, then the tweens.</summary>
        public static void Frame()
        {
            Time.time += FrameLength;
            var behaviours = new List<MonoBehaviour>();
            foreach (var go in Objects.ToArray())
            {
                if (go.IsLive && go.activeInHierarchy)
                {
                    foreach (var component in go.components)
                    {
                        if (component is MonoBehaviour behaviour && behaviour.awoken)
                        {
                            behaviours.Add(behaviour);
                        }
                    }
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            LeanTween.Advance(FrameLength);
        }

        /// <summary>Runs frames until the given span of game time has passed.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - FrameLength / 2; t += FrameLength)
            {
                Frame();
            }
        }

        public static void SetMouse(Vector3 position, bool pressed)
        {
            Input.mousePosition = position;
            Input.pressed = pressed;
        }

        /// <summary>Sends a mouse message ("OnMouseDown", "OnMouseUp", "OnMouseEnter", "OnMouseExit", "OnMouseDrag", or "OnPointerUp") to an object's scripts.</summary>
        public static void Mouse(GameObject target, string message)
        {
            if (!target.IsLive || !target.activeInHierarchy)
            {
                return;
            }
            foreach (var component in target.components.ToArray())
            {
                if (message == "OnPointerUp" && component is IPointerUpHandler handler)
                {
                    Guard(() => handler.OnPointerUp(new PointerEventData()));
                }
                else if (component is MonoBehaviour behaviour)
                {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>Clears objects, scenes, assets, tweens, time, input and PlayerPrefs; Random starts again from a fixed seed.</summary>
        public static void Reset()
        {
            Objects.Clear();
            _sceneBuilders.Clear();
            Resources.Assets.Clear();
            LeanTween.Clear();
            Exceptions.Clear();
            CurrentScene = "Main";
            Time.time = 0;
            Input.mousePosition = Vector3.zero;
            Input.pressed = false;
            PlayerPrefs.Open(null);
            Random.generator = new System.Random(1);
        }

        internal static bool Building => _building > 0;

        internal static void AwakeHierarchy(GameObject go)
        {
            if (Building || !go.IsLive || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.awoken && !behaviour.destroyed)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                AwakeHierarchy(child.gameObject);
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exceptions.Add(e);
                Debug.LogError(e);
            }
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.IsLive && behaviour.gameObject.activeInHierarchy;
        }

        private static void Send(MonoBehaviour behaviour, string message)
        {
            var type = behaviour.GetType();
            if (!_messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                _messages[(type, message)] = method;
            }
            if (method != null)
            {
                Guard(() =>
                {
                    try
                    {
                        method.Invoke(behaviour, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException;
                    }
                });
            }
        }
    }
}
