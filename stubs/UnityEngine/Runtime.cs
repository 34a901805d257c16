// Stand-in for the engine's runtime services (Application, AsyncOperation, Resources, PlayerPrefs,
// Input, Time, Screen, Debug, Physics, WWW, WWWForm, WaitForSeconds and two attributes). There is
// no device, no physics engine and no network: input is set by the host, and a web request is
// answered by the handler registered for its URL's host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }
        public static void LoadLevel(int index) { LoadLevel(Engine.scenes[index].Key); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(name, op);
            return op;
        }
    }

    public sealed class AsyncOperation
    {
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            return Engine.resources.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
    }

    /// <summary>Typed as in the engine: an int or a string a key; a Get of another type gives
    /// the default. Kept in memory; the host may load and save them in a file.</summary>
    public static class PlayerPrefs
    {
        public static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
    }

    public enum KeyCode { Space, F }

    public static class Input
    {
        public static Vector3 acceleration;
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static bool tapped;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && tapped; }
        public static float GetAxis(string axisName) { return 0; }

        /// <summary>Host side: a key goes down, or comes up (seen by GetKeyUp in the next frame).</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else if (held.Remove(key)) released.Add(key);
        }

        /// <summary>Host side: a tap released, seen in the next frame.</summary>
        public static void Tap() { tapped = true; }

        internal static void EndFrame() { released.Clear(); tapped = false; }
        internal static void Clear() { held.Clear(); EndFrame(); acceleration = new Vector3(); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Screen
    {
        public static int width = 800, height = 480;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public struct RaycastHit
    {
        public float distance;
    }

    /// <summary>No physics engine here: nothing is ever hit.</summary>
    public static class Physics
    {
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
    }

    /// <summary>A web request, answered at once by the handler registered for its URL's host (it
    /// gets the URL and the posted fields); any other host is unreachable.</summary>
    public sealed class WWW
    {
        public static readonly Dictionary<string, Func<string, Dictionary<string, string>, string>> handlers =
            new Dictionary<string, Func<string, Dictionary<string, string>, string>>();

        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone { get { return true; } }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            if (handlers.TryGetValue(new Uri(url).Host, out var handler))
            {
                try { text = handler(url, form == null ? new Dictionary<string, string>() : form.fields) ?? ""; }
                catch (Exception e) { error = e.Message; }
            }
            else error = "host unreachable";
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public class PropertyAttribute : Attribute { }
}
