// Stand-ins for Unity's Time, Input, Screen, Application, Debug and the device services
// (vibration, Android intents, system info), which log what they are asked to do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        private static double _time;
        private static double _unscaledTime;

        public static float timeScale { get; set; } = 1f;
        public static float time { get { return (float)_time; } }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return (float)_unscaledTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            _unscaledTime += step;
            _time += deltaTime;
        }

        internal static void Reset()
        {
            _time = _unscaledTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        private sealed class HeldTouch
        {
            public Touch Touch;
            public float Remaining;
        }

        private static readonly List<HeldTouch> _touches = new List<HeldTouch>();
        private static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount
        {
            get
            {
                int count = _touches.Count(t => t.Remaining > 0);
                return multiTouchEnabled ? count : Math.Min(count, 1);
            }
        }

        public static Touch GetTouch(int index)
        {
            return _touches.Where(t => t.Remaining > 0).ElementAt(index).Touch;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains(key);
        }

        // The host's part: a key pressed now is down during the next frame.
        public static void SimulateKeyDown(KeyCode key)
        {
            _pressed.Add(key);
        }

        // The host's part: a finger on the screen at a pixel position, held for some seconds.
        public static void SimulateTouch(Vector2 position, float seconds)
        {
            _touches.Add(new HeldTouch { Touch = new Touch { position = position }, Remaining = seconds });
        }

        internal static void BeginFrame()
        {
            _down.Clear();
            _down.UnionWith(_pressed);
            _pressed.Clear();
        }

        internal static void EndFrame()
        {
            foreach (HeldTouch touch in _touches)
            {
                touch.Remaining -= Time.unscaledDeltaTime;
            }
            _touches.RemoveAll(t => t.Remaining <= 0);
            _down.Clear();
        }

        internal static void Reset()
        {
            _touches.Clear();
            _pressed.Clear();
            _down.Clear();
            multiTouchEnabled = true;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 320f;
    }

    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // Set by the host, as the device would.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string persistentDataPath { get; set; } = ".";
        public static string productName { get; set; } = "Runner";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only logs the address, whereas Unity opens it with the device's browser or handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // The message is only handed to logMessageReceived listeners with an empty stack
            // trace; Unity also writes it to its console and log and passes the trace of the
            // logging call.
            Application.RaiseLog(Convert.ToString(message), "", LogType.Log);
        }

        public static void LogError(object message)
        {
            Application.RaiseLog(Convert.ToString(message), "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Stand-in device"; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return Environment.MachineName.GetHashCode().ToString("x8"); }
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress
        {
            // Always the loopback address, whereas Unity's gives the device's own network address.
            get { return System.Net.IPAddress.Loopback.ToString(); }
        }
    }

    public static class Network
    {
        public static NetworkPlayer player
        {
            get { return new NetworkPlayer(); }
        }
    }

    // Android's Java objects: each call is logged; a call that returns an object returns a new stand-in.
    public class AndroidJavaObject
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
            Debug.Log("AndroidJavaObject: new " + className + Arguments(args));
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject: " + _className + "." + methodName + Arguments(args));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Result<T>(_className + "." + methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Call<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(_className + "." + fieldName);
        }

        private static T Result<T>(string name)
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)name;
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(name);
            }
            return default(T);
        }

        private static string Arguments(object[] args)
        {
            return "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a)._className : Convert.ToString(a))) + ")";
        }

        public override string ToString()
        {
            return _className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
