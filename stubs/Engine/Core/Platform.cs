// Stand-in for the Unity engine: Application, PlayerPrefs, Debug, Screen, SleepTimeout, Input and the InputFeed the player program drives.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;
        public static string persistentDataPath
        {
            get
            {
                if (dataPath != null) return dataPath;
                var p = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dronegame");
                Directory.CreateDirectory(p);
                return dataPath = p;
            }
        }
        /// <summary>
        /// Fixed at Android and assignable in this stub, whereas in Unity platform is a read-only
        /// property that reports the running player.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only records and logs the address in this stub, whereas Unity's OpenURL opens it in the
        /// browser or the app that handles it.
        /// </summary>
        public static void OpenURL(string url) { EngineLoop.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static void Quit()
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.Broadcast("OnApplicationQuit");
            EngineLoop.QuitRequested = true;
            PlayerPrefs.Save();
        }
    }

    public static class PlayerPrefs
    {
        static JObject data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static JObject D
        {
            get
            {
                if (data != null) return data;
                try { data = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject(); } catch (Exception) { data = new JObject(); }
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
                return data;
            }
        }
        public static int GetInt(string key, int defaultValue) => D[key] is JValue v && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        public static float GetFloat(string key, float defaultValue) => D[key] is JValue v && v.Type == JTokenType.Float ? (float)v : defaultValue;
        public static void SetInt(string key, int value) => D[key] = new JValue(value);
        public static void SetFloat(string key, float value) => D[key] = new JValue((double)value);
        public static void Save() { if (data != null) File.WriteAllText(FilePath, data.ToString()); }
    }

    public class Logger
    {
        static readonly bool toStderr = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        public bool logEnabled { get; set; } = true;
        internal void Log(string logType, object message)
        {
            // Messages reach stderr only when GAME_LOG is 1, whereas Unity writes every enabled
            // log message to the player log.
            if (logEnabled && toStderr) Console.Error.WriteLine("[" + logType + "] " + message);
        }
    }

    public static class Debug
    {
        public static Logger logger { get; } = new Logger();
        public static void Log(object message) => logger.Log("Log", message);
        public static void LogWarning(object message) => logger.Log("Warning", message);
        public static void LogError(object message) => logger.Log("Error", message);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, whereas Unity reports the real screen or window
        /// size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        /// <summary>
        /// This stub uses 1 and 0, whereas Unity defines NeverSleep as -1 and SystemSetting as -2.
        /// </summary>
        public const int NeverSleep = 1;
        public const int SystemSetting = 0;
    }

    public struct Touch
    {
        public int fingerId { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 acceleration { get; internal set; } = InputFeed.RestingHold; // a phone held at 45 degrees
        // The console player has no mouse, touch screen or axes.
        public static Vector3 mousePosition { get; }
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));
        public static float GetAxis(string axisName) => 0f;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        // Called at the start of each frame: applies what the player program fed since the last frame.
        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in InputFeed.releases) if (held.Remove(k)) up.Add(k);
            InputFeed.releases.Clear();
            foreach (var k in InputFeed.presses) { if (held.Add(k)) down.Add(k); InputFeed.releases.Add(k); }
            InputFeed.presses.Clear();
        }
    }

    // Feeds Input from the player program; everything takes effect at the start of the next frame.
    public static class InputFeed
    {
        public static readonly Vector3 RestingHold = new Vector3(0, -0.7071f, -0.7071f);
        internal static readonly List<KeyCode> presses = new List<KeyCode>(), releases = new List<KeyCode>();
        // Key down for the next frame, released (GetKeyUp) the frame after.
        public static void PressKey(KeyCode key) => presses.Add(key);
        public static void SetAcceleration(Vector3 acceleration) => Input.acceleration = acceleration;
    }
}
