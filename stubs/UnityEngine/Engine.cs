// A plain stand-in for the Unity engine: the frame loop, coroutines, time, input, camera, screen and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // For the host: one call of Frame() is one frame of the fixed step.
    public static class Engine
    {
        public const float step = 0.02f;
        internal static List<Routine> routines = new List<Routine>();
        internal static List<GameObject> doomed = new List<GameObject>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float left;

            public bool Step()
            {
                if (!steps.MoveNext()) return false;
                left = steps.Current is WaitForSeconds w ? w.seconds : 0;
                return true;
            }
        }

        public static void Frame()
        {
            var due = routines.ToList();
            // Only Start and Update are called on behaviours. Unity also calls Awake, OnEnable,
            // FixedUpdate, LateUpdate and others, which scripts here never get.
            var all = GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in all)
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in all)
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");

            bool fixedStep = Time.timeScale > 0;
            foreach (var r in due)
            {
                bool go = r.steps.Current switch
                {
                    WaitForSeconds => (r.left -= Time.deltaTime) <= 0,
                    WaitForFixedUpdate => fixedStep,
                    _ => true
                };
                if (go && !r.Step()) routines.Remove(r);
            }
            if (fixedStep) Rigidbody2D.Simulate(step * Time.timeScale);

            foreach (var g in doomed) Remove(g);
            doomed.Clear();
            Input.Clear();
            if (SceneManager.pending != null)
            {
                var name = SceneManager.pending;
                SceneManager.pending = null;
                foreach (var g in GameObject.scene.Where(g => g.transform.parent is null && !g.kept).ToList()) Remove(g);
                SceneManager.builders[name]();
            }
            routines.RemoveAll(r => !r.owner);
        }

        // For the host and tests: an empty scene, as when the program starts.
        public static void Reset()
        {
            foreach (var g in GameObject.scene) g.destroyed = true;
            GameObject.scene.Clear();
            routines.Clear();
            doomed.Clear();
            Input.Clear();
            SceneManager.pending = null;
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
        }

        static void Remove(GameObject root)
        {
            foreach (var g in root.Tree().ToList())
            {
                g.destroyed = true;
                GameObject.scene.Remove(g);
            }
            root.transform.parent?.children.Remove(root.transform);
        }

        static void Call(MonoBehaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes)?.Invoke(b, null);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForFixedUpdate { }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Always 0.02 seconds times timeScale, unlike Unity, where deltaTime is the measured time
        /// of the last frame.
        /// </summary>
        public static float deltaTime => Engine.step * timeScale;
    }

    public enum KeyCode { Space, Escape }

    // The host sets what goes down for the next frame; it is cleared at the frame's end.
    public static class Input
    {
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool mouseDown, mouseUp;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 is ever down or up here. Unity reports the other mouse buttons as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        internal static void Clear()
        {
            keysDown.Clear();
            mouseDown = mouseUp = false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        // A screen point is taken as world units offset by the camera's position.
        public Vector3 ScreenToWorldPoint(Vector3 point) => point + transform.position;
    }

    public enum FullScreenMode { FullScreenWindow, Windowed }

    public static class Screen
    {
        public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // For the host: the builder of each scene, by name.
        public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pending;

        public static void LoadScene(string name)
        {
            if (builders.ContainsKey(name)) pending = name;
            else Console.WriteLine($"Scene '{name}' couldn't be loaded: it is not in the build.");
        }
    }
}
