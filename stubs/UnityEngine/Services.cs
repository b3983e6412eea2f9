// Stand-in for Unity's services: Time, Debug, Application, PlayerPrefs, Input, Screen, Resources, scenes and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string aCondition, string aStackTrace, LogType aType);
        public static event LogCallback logMessageReceived;
        internal static void Report(string aCondition, string aStackTrace, LogType aType) { logMessageReceived?.Invoke(aCondition, aStackTrace, aType); }
    }

    public static class Debug
    {
        public static void Log(object aMessage) { Application.Report(aMessage == null ? "Null" : aMessage.ToString(), "", LogType.Log); }
        public static void LogWarning(object aMessage) { Application.Report(aMessage == null ? "Null" : aMessage.ToString(), "", LogType.Warning); }
        public static void LogError(object aMessage) { Application.Report(aMessage == null ? "Null" : aMessage.ToString(), "", LogType.Error); }
        public static void LogException(Exception aException) { Application.Report(aException.GetType().Name + ": " + aException.Message, aException.StackTrace ?? "", LogType.Exception); }
    }

    /// <summary>Kept in a JSON file: the setting UNITY_PREFS names it, else a file in the user's config folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;

        static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PREFS");
                return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "hero-merge", "prefs.json") : path;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return _values;
            }
        }

        /// <summary>Reads the file again: for the tests, which point UNITY_PREFS at a new file.</summary>
        public static void Reload() { _values = null; }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }

        public static int GetInt(string aKey, int aDefault = 0) { return Values.TryGetValue(aKey, out var v) ? Convert.ToInt32(v) : aDefault; }
        /// <summary>
        /// Writes the whole file on every set; Unity keeps the change in memory until
        /// PlayerPrefs.Save or the application quits.
        /// </summary>
        public static void SetInt(string aKey, int aValue) { Values[aKey] = aValue; Save(); }
        public static bool HasKey(string aKey) { return Values.ContainsKey(aKey); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Input
    {
        static bool _held, _down, _up;
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only the left button (0) is modelled; every other button reads as not pressed, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int aButton) { return aButton == 0 && _held; }
        public static bool GetMouseButtonDown(int aButton) { return aButton == 0 && _down; }
        public static bool GetMouseButtonUp(int aButton) { return aButton == 0 && _up; }

        /// <summary>The host sets the left button: pressed, moved or released at a screen position, seen in the next frame.</summary>
        public static void SetMouse(bool aHeld, float aX, float aY)
        {
            if (aHeld && !_held) _down = true;
            if (!aHeld && _held) _up = true;
            _held = aHeld;
            mousePosition = new Vector3(aX, aY, 0);
        }
        internal static void EndFrame() { _down = _up = false; }
        internal static void Clear() { _down = _up = _held = false; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size that can be written; in Unity these are read-only and follow the
        /// real screen or window.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Resources
    {
        public static Object Load(string aPath) { return Engine.resources.TryGetValue(aPath, out var o) ? o : null; }
        public static T Load<T>(string aPath) where T : Object { return Load(aPath) as T; }
    }

    /// <summary>The device's Android bridge: only the android_id look-up, answering the setting ANDROID_ID, else a stable id of this machine.</summary>
    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string aClassName) { className = aClassName; }
        /// <summary>
        /// Never reaches Java: the result is a new object named after the method or field, whatever
        /// T and the arguments are.
        /// </summary>
        public T Call<T>(string aMethod, params object[] aArgs) { return (T)(object)new AndroidJavaObject(aMethod); }
        public T GetStatic<T>(string aField) { return (T)(object)new AndroidJavaObject(aField); }
        public T CallStatic<T>(string aMethod, params object[] aArgs)
        {
            if (className == "android.provider.Settings$Secure" && aArgs.Length > 1 && (aArgs[1] as string) == "android_id") return (T)(object)AndroidId();
            throw new NotSupportedException(className + "." + aMethod + " is not on this device.");
        }
        static string AndroidId()
        {
            var id = Environment.GetEnvironmentVariable("ANDROID_ID");
            if (!string.IsNullOrEmpty(id)) return id;
            string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName + Environment.UserName;
            return string.Concat(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(seed)).Take(8).Select(b => b.ToString("x2")));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string aClassName) : base(aClassName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame, with the builder registered under that name (Engine.RegisterScene).</summary>
        public static void LoadScene(string aName) { Engine.RequestScene(aName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
