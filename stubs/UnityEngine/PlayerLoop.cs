// Stands in for Unity's player loop, keyboard, clock and log: a scene is the objects made since Clear, and each
// Frame is 0.02 s with the keys pressed in it held down during that frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public enum KeyCode { LeftArrow, RightArrow, UpArrow, DownArrow, Space, B, Escape, PageUp, PageDown }

    public static class Input {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKey(KeyCode key) { return pressed.Contains(key); }
    }

    public static class Time {
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
    }

    public static class Application {
        public static bool isPlaying = true;
        public static bool runInBackground;
    }

    public static class Debug {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class PlayerLoop {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        public static void Clear() {
            objects.Clear();
            Time.time = 0;
        }

        // As Unity: Start once for each component not yet started, FixedUpdate, the physics step, Update, LateUpdate.
        // In edit mode only [ExecuteInEditMode] components get Start and Update.
        public static void Frame(params KeyCode[] keys) {
            Input.pressed.Clear();
            Input.pressed.UnionWith(keys);
            List<MonoBehaviour> behaviours = objects.ToArray().SelectMany(o => o.components).OfType<MonoBehaviour>()
                .Where(b => Application.isPlaying || b.GetType().IsDefined(typeof(ExecuteInEditMode), true)).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) {
                b.started = true;
                Call(b, "Start");
            }
            if (Application.isPlaying) {
                behaviours.ForEach(b => Call(b, "FixedUpdate"));
                Physics.Step(Time.fixedDeltaTime);
            }
            behaviours.ForEach(b => Call(b, "Update"));
            if (Application.isPlaying) behaviours.ForEach(b => Call(b, "LateUpdate"));
            Input.pressed.Clear();
            Time.time += Time.deltaTime;
        }

        internal static void Send(GameObject o, string method, params object[] args) {
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray()) Call(b, method, args);
        }

        static void Call(MonoBehaviour b, string method, params object[] args) {
            MethodInfo m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(found => found.Name == method && found.GetParameters().Length == args.Length);
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
