// Stand-in for the Unity engine: its static services (log, preferences, time, quitting,
// resources, maths, colours, clipboard) and the player loop that runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are held in memory only, so they are lost when the process ends; Unity keeps them
        /// between runs.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static string GetString(string key) => values.TryGetValue(key, out var value) ? value : "";

        public static void SetString(string key, string value) => values[key] = value;

        public static void DeleteAll() => values.Clear();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Unlike Unity, this Quit does not end the process; it sends OnApplicationQuit and raises
        /// quitting, which Player waits for.
        /// </summary>
        public static void Quit()
        {
            foreach (var behaviour in GameObject.Live())
                behaviour.Call("OnApplicationQuit");
            quitting?.Invoke();
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object
        {
            if (!prefabs.TryGetValue(path, out var prefab))
                return null;
            return prefab as T ?? prefab.GetComponent<T>();
        }
    }

    public static class Mathf
    {
        public static float Repeat(float t, float length) => Math.Max(0, Math.Min(length, t - (float)Math.Floor(t / length) * length));
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
    }

    public static class GUIUtility
    {
        /// <summary>
        /// A plain string, not the system clipboard Unity uses.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    /// <summary>
    /// Sets a private [SerializeField] field by name, as the editor's inspector does.
    /// </summary>
    public static class Inspector
    {
        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static class PlayerLoop
    {
        /// <summary>
        /// One frame: Start where due, Update, then the destroys and a scene load asked for in it.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = GameObject.Live();
            foreach (var behaviour in behaviours.Where(b => !b.started))
                if (behaviour && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            // Only Start and Update are sent; Unity also sends FixedUpdate and LateUpdate, which
            // this stub never calls.
            foreach (var behaviour in behaviours)
                if (behaviour && behaviour.gameObject.activeInHierarchy)
                    behaviour.Call("Update");
            while (GameObject.pendingDestroy.Count > 0)
            {
                Object.DestroyImmediate(GameObject.pendingDestroy[0]);
                GameObject.pendingDestroy.RemoveAt(0);
            }
            SceneManager.LoadPending();
        }
    }
}
