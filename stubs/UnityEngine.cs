// A plain stand-in for the Unity engine, not Unity's code: only the members that the game's scripts
// call, plus Engine, which runs one frame as the engine's player loop does and holds the scene's objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI { }
namespace UnityEngine.EventSystems { }

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static float time;

        // Awake and Start once on each active behaviour before its first Update, then Update, then
        // the coroutines and Invokes whose wait is over, all in scaled time.
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            // Unity calls Awake as soon as a component is added to an active object. This stub
            // calls Awake together with Start at the next Frame, so both run after whatever the
            // caller does between AddComponent and Frame.
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Awake", null);
                behaviour.Call("Start", null);
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                behaviour.Call("Update", null);
            }
            // A routine started in this frame's Start or Update is in this snapshot. If it yields
            // null or a finished wait, it resumes in this same frame, where Unity resumes it at
            // the next frame at the earliest.
            foreach (var entry in routines.ToList())
            {
                AsyncOperation load = entry.routine.Current as AsyncOperation;
                // Unity stops an object's coroutines when the object is deactivated. Here they
                // only pause while activeSelf is false and carry on once the object is shown
                // again.
                if (entry.owner.gameObject.activeSelf && (load != null ? load.isDone : time >= entry.resumeAt))
                {
                    routines.Remove(entry);
                    Run(entry.owner, entry.routine);
                }
            }
        }

        // A scene load: the old scene's objects and their coroutines are dropped, and a pending
        // load is done.
        public static void NewScene()
        {
            objects.Clear();
            routines.Clear();
            if (Application.loading != null) Application.loading.isDone = true;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        // Runs the routine up to its next yield.
        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            routines.Add((owner, routine, time + (wait != null ? wait.seconds : 0)));
        }
    }

    public class GameObject
    {
        public string name;
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A component without the method is skipped silently; Unity's SendMessage by default
            // logs an error when no component receives the message.
            foreach (Component component in components.ToList())
            {
                component.Call(methodName, new[] { value });
            }
        }

        // Only shown objects are found.
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        internal object Call(string methodName, object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return null;
            return method.Invoke(this, method.GetParameters().Length == 0 ? null : args);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message) { Debug.Log(message); }

        // Runs at once up to the first yield, as the engine does.
        public void StartCoroutine(string methodName, object value = null)
        {
            Engine.Run(this, (IEnumerator)Call(methodName, new[] { value }));
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Run(this, After(time, methodName));
        }

        IEnumerator After(float time, string methodName)
        {
            yield return new WaitForSeconds(time);
            Call(methodName, null);
        }
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    // One world unit is one pixel.
    public class Camera : Component
    {
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public class AudioSource : Component
    {
        public bool enabled = true;
        public float volume = 1, pitch = 1;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Collider : Component { }

    public class Collision { }

    // Held in memory: a missing int reads 0 and a missing string "".
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) { return values.TryGetValue(key, out object value) ? (int)value : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out object value) ? (string)value : ""; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    // Nothing is loaded or opened: the scene asked for and the address are kept for the host.
    public static class Application
    {
        public static string levelAsked, urlOpened;
        internal static AsyncOperation loading;

        public static void LoadLevel(string name) { levelAsked = name; }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            levelAsked = name;
            return loading = new AsyncOperation();
        }

        public static void OpenURL(string url)
        {
            urlOpened = url;
            Debug.Log("Open " + url);
        }
    }

    public class AsyncOperation
    {
        public bool isDone;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 up { get { return new Vector2(0, 1); } }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        // Unsigned, in degrees.
        public static float Angle(Vector2 from, Vector2 to)
        {
            double lengths = Math.Sqrt((from.x * from.x + from.y * from.y) * (to.x * to.x + to.y * to.y));
            if (lengths == 0) return 0;
            double cos = Math.Clamp((from.x * to.x + from.y * to.y) / lengths, -1, 1);
            return (float)(Math.Acos(cos) * 180 / Math.PI);
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    // Kept as the Euler angles it was made from.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        /// <summary>
        /// Uses an absolute tolerance of 1e-5, where Unity scales its tolerance with the size of
        /// the values.
        /// </summary>
        public static bool Approximately(float a, float b) { return Math.Abs(a - b) < 1e-5f; }
        public static float Abs(float f) { return Math.Abs(f); }
    }
}
