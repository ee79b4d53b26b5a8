// Stand-in for the Unity engine: Application, Debug (standard error), Screen, SystemInfo, Input fed
// by the host, Cursor and small utilities
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Application, Debug, Screen, SystemInfo, Input and smaller engine classes
    /// for a desktop host. Log messages go to standard error and then to any registered log
    /// handlers. The data folder comes from SetDataPath's argument, else GAME_DATA_PATH, else a
    /// folder under local application data. The host sets input through internal calls such as
    /// MouseDown, PressKey and SetFingers, and BeginFrame turns these into the per-frame values the
    /// game reads. Several engine values are fixed here, among them the platform, the screen size
    /// and the device model.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }
    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13}
    public enum ApplicationInstallMode { Unknown}
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Portuguese = 28, Spanish = 34, Swedish = 35, Turkish = 37, Unknown = 42}
    public enum ScreenOrientation { Portrait = 1}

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
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed to LinuxPlayer in this stub, whereas Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static ApplicationInstallMode installMode => ApplicationInstallMode.Unknown;
        /// <summary>
        /// No network while the game server stand-in is switched offline (its "offline" file), else
        /// the local network.
        /// </summary>
        public static NetworkReachability internetReachability => Backend.GameServer.Reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        /// <summary>
        /// The language of the process's culture (LANG, e.g. de_DE.UTF-8 is German); Unknown when
        /// it names none of the enum.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var name = System.Globalization.CultureInfo.GetCultureInfo(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).EnglishName;
                return Enum.TryParse(name, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }
        /// <summary>
        /// The installed version: the environment variable GAME_VERSION, else 1.2.0 (the newest
        /// version the game ships a save patch for).
        /// </summary>
        public static string version => Environment.GetEnvironmentVariable("GAME_VERSION") is string v && v.Length > 0 ? v : "1.2.0";
        public static string identifier => "com.example.cafegame";
        /// <summary>
        /// Records the address (no browser here) and logs it.
        /// </summary>
        public static void OpenURL(string url) { s_openedUrls.Add(url); Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() => Quit(0);
        /// <summary>
        /// Unlike Unity, which ends the player, this stub ignores exitCode. It only sets
        /// EngineLoop.QuitRequested, sends OnApplicationQuit and raises quitting, and it does
        /// nothing further while that flag is set.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            Runtime.Broadcast(m => m.OnApplicationQuit);
            var q = quitting; if (q != null) Runtime.Guard(q);
        }
        internal static void RaiseFocus(bool focus) { var f = focusChanged; if (f != null) Runtime.Guard(() => f(focus)); }
    }

    public static class Debug
    {
        static void Write(LogType type, object message, Object context, string stack = null)
        {
            var text = message is null ? "Null" : message.ToString();
            var ctx = context is object && !context.m_destroyed ? $" [{context.name}]" : "";
            Console.Error.WriteLine($"[{type}]{ctx} {text}" + (type == LogType.Exception && stack != null ? Environment.NewLine + stack : ""));
            if (Application.HasLogHandlers) Application.RaiseLog(text, stack ?? Environment.StackTrace, type);
        }
        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
            => Write(LogType.Exception, exception == null ? "Null" : $"{exception.GetType().Name}: {exception.Message}", context, exception?.ToString() ?? "");
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => Environment.StackTrace;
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
        /// <summary>
        /// A fixed 320 in this stub, whereas Unity reports the device's actual dpi.
        /// </summary>
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
        internal static void Reset() { width = 1080; height = 1920; sleepTimeout = SleepTimeout.SystemSetting; fullScreen = true; orientation = ScreenOrientation.Portrait; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed "Desktop" in this stub, whereas Unity gives the device's model name.
        /// </summary>
        public static string deviceModel => "Desktop";
        static readonly Dictionary<string, string> s_unwrittenIds = new Dictionary<string, string>();
        /// <summary>
        /// The device's id: made once for a data folder (Application.persistentDataPath) and kept
        /// in its file "device_id", or in memory while that file cannot be written (a full disk).
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device_id");
                if (File.Exists(file)) return File.ReadAllText(file);
                if (!s_unwrittenIds.TryGetValue(file, out var id)) id = Guid.NewGuid().ToString("N");
                try
                {
                    File.WriteAllText(file, id);
                    s_unwrittenIds.Remove(file);
                }
                catch (IOException)
                {
                    if (File.Exists(file)) File.Delete(file);
                    s_unwrittenIds[file] = id;
                }
                return id;
            }
        }
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Held only in memory in this stub, not in the system clipboard that Unity reads and
        /// writes.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public enum CursorMode { Auto}
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        internal static Texture2D s_texture;
        /// <summary>
        /// Only the texture is stored; hotspot and cursorMode are ignored, unlike in Unity.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => s_texture = texture;
    }

    public class TouchScreenKeyboard
    {
        /// <summary>
        /// Always false in this stub, whereas Unity reports whether the on-screen keyboard is
        /// shown.
        /// </summary>
        public static bool visible => false;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Unlike Unity's WWW, this stub makes no request: it never waits, and Dispose does
        /// nothing.
        /// </summary>
        public override bool keepWaiting => false;
        public void Dispose() { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float radius { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, E = 101, Q = 113, R = 114, T = 116, W = 119, Y = 121, RightAlt = 307, LeftAlt = 308, AltGr = 313,
        Mouse0 = 323,
    }

    /// <summary>
    /// Input as the host feeds it: one mouse (button 0) pressed on named objects, keys pressed for
    /// a frame, fingers put on the screen at points.
    /// </summary>
    public static class Input
    {
        static bool s_held, s_downPending, s_upPending, s_down, s_up;
        static int s_button;
        static Vector3 s_pos, s_lastPos;
        static GameObject s_target, s_over;
        static readonly HashSet<KeyCode> s_keysPending = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition => s_pos;
        /// <summary>
        /// Only the button given to the last MouseDown answers, whereas Unity tracks each button
        /// separately.
        /// </summary>
        public static bool GetMouseButton(int button) => button == s_button && s_held;
        public static bool GetMouseButtonDown(int button) => button == s_button && s_down;
        public static bool GetMouseButtonUp(int button) => button == s_button && s_up;
        public static bool anyKeyDown => s_down || s_keysDown.Count > 0;
        /// <summary>
        /// A key counts as held only in the frame its press arrives, since this reads the same set
        /// as GetKeyDown. In Unity, GetKey stays true for as long as the key is down. Mouse0
        /// follows the held mouse button.
        /// </summary>
        public static bool GetKey(KeyCode key) => s_keysDown.Contains(key) || key == KeyCode.Mouse0 && s_held;
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key) || key == KeyCode.Mouse0 && s_down;
        static Vector2[] s_fingers = new Vector2[0];
        static Touch[] s_touches = new Touch[0];
        public static int touchCount => s_touches.Length;
        public static Touch GetTouch(int index) => index >= 0 && index < s_touches.Length ? s_touches[index] : throw new ArgumentException("Index out of bounds.");
        public static bool simulateMouseWithTouches { get; set; } = true;

        internal static void BeginFrame()
        {
            s_down = s_downPending; s_downPending = false;
            s_up = s_upPending; s_upPending = false;
            s_keysUp.Clear(); s_keysUp.UnionWith(s_keysDown);
            s_keysDown.Clear(); s_keysDown.UnionWith(s_keysPending); s_keysPending.Clear();
            s_keysUp.ExceptWith(s_keysDown);
            s_lastPos = s_pos;
            // Fingers held: Began, then Moved or Stationary; lifted ones are Ended for one frame.
            s_touches = s_fingers.Length > 0 ? s_fingers.Select(Finger).ToArray()
                : s_touches.Where(t => t.phase != TouchPhase.Ended).Select(t => { t.phase = TouchPhase.Ended; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        }
        static Touch Finger(Vector2 p, int i)
        {
            var held = i < s_touches.Length && s_touches[i].phase != TouchPhase.Ended;
            var delta = held ? p - s_touches[i].position : Vector2.zero;
            return new Touch { fingerId = i, position = p, rawPosition = p, deltaPosition = delta, deltaTime = Time.unscaledDeltaTime, tapCount = 1,
                phase = !held ? TouchPhase.Began : delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved };
        }
        internal static void SetFingers(Vector2[] points) => s_fingers = points ?? new Vector2[0];
        internal static void Reset()
        {
            s_held = s_downPending = s_upPending = s_down = s_up = false; s_button = 0; s_pos = s_lastPos = Vector3.zero; s_target = s_over = null;
            s_keysPending.Clear(); s_keysDown.Clear(); s_keysUp.Clear();
            s_fingers = new Vector2[0]; s_touches = new Touch[0];
        }
        internal static void PressKey(KeyCode key) => s_keysPending.Add(key);
        // The screen point of an object: UI objects sit in screen space, others go through the main
        // camera.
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
            if (target is null || target.m_destroyed) { Pointer.Down(null, button); return; }
            s_pos = ScreenPointOf(target);
            Send(target, m => m.OnMouseDown);
            Pointer.Down(target, button);
        }
        internal static void MouseMove(Vector3 screenPosition) => s_pos = screenPosition;
        internal static void MouseUp()
        {
            var t = s_target; s_held = false; s_upPending = true; s_target = null;
            Pointer.Up();
            if (t is null || t.m_destroyed) return;
            Send(t, m => m.OnMouseUp);
            Send(t, m => m.OnMouseUpAsButton);
        }
        // The pointer moves onto an object: OnMouseOver goes to it each frame from now on.
        internal static void MouseOver(GameObject target) { s_over = target; if (!(target is null) && !target.m_destroyed) s_pos = ScreenPointOf(target); Pointer.Move(target); }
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
