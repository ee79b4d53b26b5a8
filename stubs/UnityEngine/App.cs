// Stand-in for the Unity engine: Application, Debug (standard error), Screen, SystemInfo, Input fed by the host, Cursor and small utilities
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37, Unknown = 42 }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Action<bool> focusChanged;
        public static event Action lowMemory;
        static string s_dataPath;
        static bool s_madeDir;
        internal static readonly List<string> s_openedUrls = new List<string>();

        public static string persistentDataPath
        {
            get
            {
                if (s_dataPath == null) SetDataPath(null);
                if (!s_madeDir) { Directory.CreateDirectory(s_dataPath); s_madeDir = true; }
                return s_dataPath;
            }
        }
        internal static void SetDataPath(string path)
        {
            var env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            s_dataPath = path ?? (!string.IsNullOrEmpty(env) ? env : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CafeGame"));
            s_madeDir = false;
        }
        internal static void ResetEvents()
        {
            logMessageReceived = null; logMessageReceivedThreaded = null; quitting = null; focusChanged = null; lowMemory = null;
            SceneManagement.SceneManager.ResetEvents();
            s_openedUrls.Clear();
            targetFrameRate = -1;
        }
        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            var h = logMessageReceived; var t = logMessageReceivedThreaded;
            if (h != null) foreach (LogCallback d in h.GetInvocationList()) try { d(condition, stack, type); } catch (Exception e) { Console.Error.WriteLine("[Exception in log handler] " + e); }
            if (t != null) foreach (LogCallback d in t.GetInvocationList()) try { d(condition, stack, type); } catch (Exception e) { Console.Error.WriteLine("[Exception in log handler] " + e); }
        }
        internal static bool HasLogHandlers => logMessageReceived != null || logMessageReceivedThreaded != null;

        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string temporaryCachePath => Path.Combine(Path.GetTempPath(), "CafeGame");
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused => true;
        public static bool isMobilePlatform => false;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static ApplicationInstallMode installMode => ApplicationInstallMode.Unknown;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>The installed version: the environment variable GAME_VERSION, else 1.2.0 (the newest version the game ships a save patch for).</summary>
        public static string version => Environment.GetEnvironmentVariable("GAME_VERSION") is string v && v.Length > 0 ? v : "1.2.0";
        public static string unityVersion => "2019.4.0f1";
        public static string productName => "CafeGame";
        public static string companyName => "DefaultCompany";
        public static string identifier => "com.example.cafegame";
        public static string buildGUID => "";
        public static string absoluteURL => "";
        /// <summary>Records the address (no browser here) and logs it.</summary>
        public static void OpenURL(string url) { s_openedUrls.Add(url); Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            Runtime.Broadcast(m => m.OnApplicationQuit);
            var q = quitting; if (q != null) Runtime.Guard(q);
        }
        internal static void RaiseFocus(bool focus) { var f = focusChanged; if (f != null) Runtime.Guard(() => f(focus)); }
        internal static void RaiseLowMemory() { var l = lowMemory; if (l != null) Runtime.Guard(l); }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static bool developerConsoleVisible { get; set; }
        static void Write(LogType type, object message, Object context, string stack = null)
        {
            var text = message is null ? "Null" : message.ToString();
            var ctx = context is object && !context.m_destroyed ? $" [{context.name}]" : "";
            Console.Error.WriteLine($"[{type}]{ctx} {text}" + (type == LogType.Exception && stack != null ? Environment.NewLine + stack : ""));
            if (Application.HasLogHandlers) Application.RaiseLog(text, stack ?? Environment.StackTrace, type);
        }
        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void Log(object message, Object context) => Write(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args), context);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), context);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args), context);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
            => Write(LogType.Exception, exception == null ? "Null" : $"{exception.GetType().Name}: {exception.Message}", context, exception?.ToString() ?? "");
        public static void LogAssertion(object message) => Write(LogType.Assert, message, null);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message, context); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => Environment.StackTrace;
        public static string ExtractStringFromException(object exception) => exception?.ToString() ?? "";
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
        internal static void Reset() { width = 1080; height = 1920; sleepTimeout = SleepTimeout.SystemSetting; fullScreen = true; orientation = ScreenOrientation.Portrait; }
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Desktop";
        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier => "local-device";
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static int processorCount => Environment.ProcessorCount;
        public static string graphicsDeviceName => "None";
        public static bool supportsVibration => false;
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        internal static Texture2D s_texture;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => s_texture = texture;
    }

    public class TouchScreenKeyboard
    {
        public static bool visible => false;
        public static bool isSupported => false;
        public static bool hideInput { get; set; }
        public string text { get; set; } = "";
        public bool active { get; set; }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) { this.url = url; }
        public string url { get; }
        public string error => "WWW is not available here";
        public bool isDone => true;
        public string text => "";
        public byte[] bytes => new byte[0];
        public override bool keepWaiting => false;
        public void Dispose() { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString((s ?? "").Replace("+", " "));
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TouchType { Direct, Indirect, Stylus }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float radius { get; set; }
        public float pressure { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, AltGr = 313,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    /// <summary>Input as the host feeds it: one mouse (button 0) pressed on named objects, keys pressed for a frame. No touches.</summary>
    public static class Input
    {
        static bool s_held, s_downPending, s_upPending, s_down, s_up;
        static int s_button;
        static Vector3 s_pos, s_lastPos;
        static GameObject s_target, s_over;
        static readonly HashSet<KeyCode> s_keysPending = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition => s_pos;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool mousePresent => true;
        public static bool GetMouseButton(int button) => button == s_button && s_held;
        public static bool GetMouseButtonDown(int button) => button == s_button && s_down;
        public static bool GetMouseButtonUp(int button) => button == s_button && s_up;
        public static bool anyKeyDown => s_down || s_keysDown.Count > 0;
        public static bool anyKey => s_held || s_keysDown.Count > 0;
        public static bool GetKey(KeyCode key) => s_keysDown.Contains(key) || key == KeyCode.Mouse0 && s_held;
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key) || key == KeyCode.Mouse0 && s_down;
        public static bool GetKeyUp(KeyCode key) => s_keysUp.Contains(key) || key == KeyCode.Mouse0 && s_up;
        public static bool GetKey(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKey(k);
        public static bool GetKeyDown(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyDown(k);
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static string inputString => "";

        internal static void BeginFrame()
        {
            s_down = s_downPending; s_downPending = false;
            s_up = s_upPending; s_upPending = false;
            s_keysUp.Clear(); s_keysUp.UnionWith(s_keysDown);
            s_keysDown.Clear(); s_keysDown.UnionWith(s_keysPending); s_keysPending.Clear();
            s_keysUp.ExceptWith(s_keysDown);
            s_lastPos = s_pos;
        }
        internal static void Reset()
        {
            s_held = s_downPending = s_upPending = s_down = s_up = false; s_button = 0; s_pos = s_lastPos = Vector3.zero; s_target = s_over = null;
            s_keysPending.Clear(); s_keysDown.Clear(); s_keysUp.Clear();
        }
        internal static void PressKey(KeyCode key) => s_keysPending.Add(key);
        // The screen point of an object: UI objects sit in screen space, others go through the main camera.
        internal static Vector3 ScreenPointOf(GameObject go)
        {
            var p = go.m_transform.position;
            if (go.m_transform is RectTransform) return new Vector3(p.x, p.y, 0f);
            var cam = Camera.main;
            return cam != null ? cam.WorldToScreenPoint(p) : p;
        }
        internal static void MouseDown(GameObject target, int button)
        {
            s_held = true; s_downPending = true; s_target = s_over = target; s_button = button;
            if (target is null || target.m_destroyed) return;
            s_pos = ScreenPointOf(target);
            Send(target, m => m.OnMouseDown);
        }
        internal static void MouseMove(Vector3 screenPosition) => s_pos = screenPosition;
        internal static void MouseUp()
        {
            var t = s_target; s_held = false; s_upPending = true; s_target = null;
            if (t is null || t.m_destroyed) return;
            Send(t, m => m.OnMouseUp);
            Send(t, m => m.OnMouseUpAsButton);
        }
        // The pointer moves onto an object: OnMouseOver goes to it each frame from now on.
        internal static void MouseOver(GameObject target) { s_over = target; if (!(target is null) && !target.m_destroyed) s_pos = ScreenPointOf(target); }
        internal static void SendDrag()
        {
            if (!(s_over is null) && !s_over.m_destroyed) Send(s_over, m => m.OnMouseOver);
            if (s_held && !(s_target is null) && !s_target.m_destroyed) Send(s_target, m => m.OnMouseDrag);
        }
        static void Send(GameObject go, Func<Messages, System.Reflection.MethodInfo> pick)
        {
            if (!go.Live) return;
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && mb.m_awoken) Runtime.Call(mb, pick(mb.Msgs));
        }
    }
}
