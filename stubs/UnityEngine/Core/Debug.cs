// Stand-in for UnityEngine.Debug, Time, Screen, SystemInfo and the attributes the game puts on its scripts.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message == null ? "Null" : message.ToString());
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Engine.Print("[warning] " + message);
        public static void LogError(object message) => Engine.Print("[error] " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Runtime.LogException(e);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    }

    public static class Time
    {
        public static float time => Runtime.time;
        public static float deltaTime => Runtime.deltaTime;
        /// <summary>
        /// unscaledDeltaTime equals deltaTime in this stub, and timeScale scales neither, while in
        /// Unity deltaTime shrinks with timeScale and unscaledDeltaTime does not.
        /// </summary>
        public static float unscaledDeltaTime => Runtime.deltaTime;
        public static float realtimeSinceStartup => Runtime.time;
        /// <summary>
        /// Unlike Unity, a scene load never resets this; it is the same time since start as
        /// Time.time.
        /// </summary>
        public static float timeSinceLevelLoad => Runtime.time;
        public static int frameCount => Runtime.frameCount;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        public static int width => Engine.ScreenWidth;
        public static int height => Engine.ScreenHeight;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        static string id;

        /// <summary>A device id kept in the data folder, made once.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id != null) return id;
                string file = Path.Combine(Engine.DataPath, "device-id");
                Directory.CreateDirectory(Engine.DataPath);
                // Unlike Unity, the id is a random GUID written once to the data folder, so
                // removing that file yields a new id.
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                id = File.ReadAllText(file).Trim();
                return id;
            }
        }

        public static string deviceModel => "StandIn";
        public static string operatingSystem => Application.platform.ToString();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
