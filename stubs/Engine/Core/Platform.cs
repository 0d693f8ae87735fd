// Stand-in for the Unity engine: Application, PlayerPrefs, Debug, Screen, SleepTimeout, Input and the InputFeed the player program drives.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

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
        public static string temporaryCachePath => persistentDataPath;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version => "1.0";
        public static string identifier => "com.velterel.dronegame";
        public static string productName => "Drone Game";
        public static string companyName => "VELTEREL";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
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
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => D[key] is JValue v && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => D[key] is JValue v && v.Type == JTokenType.Float ? (float)v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => D[key] is JValue v && v.Type == JTokenType.String ? (string)v : defaultValue;
        public static void SetInt(string key, int value) => D[key] = new JValue(value);
        public static void SetFloat(string key, float value) => D[key] = new JValue((double)value);
        public static void SetString(string key, string value) => D[key] = new JValue(value ?? "");
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) => D.Remove(key);
        public static void DeleteAll() => D.RemoveAll();
        public static void Save() { if (data != null) File.WriteAllText(FilePath, data.ToString()); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(LogType logType, object message);
    }
    public class Logger : ILogger
    {
        static readonly bool toStderr = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public void Log(LogType logType, object message)
        {
            if (logEnabled && toStderr && (logType <= filterLogType || logType == LogType.Exception)) Console.Error.WriteLine("[" + logType + "] " + message);
        }
    }

    public static class Debug
    {
        public static ILogger logger { get; } = new Logger();
        public static ILogger unityLogger => logger;
        public static bool isDebugBuild => false;
        public static void Log(object message) => logger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => logger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => logger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => logger.Log(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void Break() { }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static float dpi => 326f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Touch[] touches0 = new Touch[0];
        internal static readonly bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        public static Vector3 acceleration { get; internal set; } = InputFeed.RestingHold; // a phone held at 45 degrees
        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported => true;
        public static int touchCount => touches0.Length;
        public static Touch[] touches => (Touch[])touches0.Clone();
        public static Touch GetTouch(int index) => touches0[index];
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKey(k);
        public static bool GetKeyDown(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyUp(k);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => (float)Math.Round(GetAxis(axisName));
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetMouseButton(int button) => mouse[button];
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
        public static bool GetMouseButtonUp(int button) => mouseUp[button];

        // Called at the start of each frame: applies what the player program fed since the last frame.
        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in InputFeed.releases) if (held.Remove(k)) up.Add(k);
            InputFeed.releases.Clear();
            foreach (var k in InputFeed.presses) { if (held.Add(k)) down.Add(k); InputFeed.releases.Add(k); }
            InputFeed.presses.Clear();
            foreach (var k in InputFeed.holds) if (held.Add(k)) down.Add(k);
            InputFeed.holds.Clear();
            touches0 = InputFeed.nextTouches.ToArray();
            InputFeed.nextTouches.Clear();
            for (int i = 0; i < 3; i++)
            {
                mouseDown[i] = !mouse[i] && InputFeed.mouseNext[i];
                mouseUp[i] = mouse[i] && !InputFeed.mouseNext[i];
                mouse[i] = InputFeed.mouseNext[i];
            }
        }
    }

    // Feeds Input from the player program or a test; everything takes effect at the start of the next frame.
    public static class InputFeed
    {
        public static readonly Vector3 RestingHold = new Vector3(0, -0.7071f, -0.7071f);
        internal static readonly List<KeyCode> presses = new List<KeyCode>(), holds = new List<KeyCode>(), releases = new List<KeyCode>();
        internal static readonly List<Touch> nextTouches = new List<Touch>();
        internal static readonly bool[] mouseNext = new bool[3];
        // Key down for the next frame, released (GetKeyUp) the frame after.
        public static void PressKey(KeyCode key) => presses.Add(key);
        public static void HoldKey(KeyCode key) => holds.Add(key);
        public static void ReleaseKey(KeyCode key) => releases.Add(key);
        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;
        public static void SetAcceleration(Vector3 acceleration) => Input.acceleration = acceleration;
        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;
        public static void SetMouseButton(int button, bool pressed) => mouseNext[button] = pressed;
        // Touches seen by Input during the next frame only.
        public static void SetTouches(params Touch[] touches) { nextTouches.Clear(); nextTouches.AddRange(touches); }
        public static void Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 delta = default)
            => nextTouches.Add(new Touch { fingerId = fingerId, position = position, rawPosition = position, deltaPosition = delta, phase = phase, tapCount = 1, deltaTime = 1f / 60f });
        public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetPlatform(RuntimePlatform platform) => Application.platform = platform;
    }
}
