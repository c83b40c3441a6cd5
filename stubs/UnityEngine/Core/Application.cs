// Stand-in for UnityEngine.Application, Debug and ScriptableObject (engine core). The data folders
// are folders on disk; STANDIN_PERSISTENT_DATA_PATH and STANDIN_STREAMING_ASSETS_PATH may point them
// elsewhere. Debug writes the game's log lines to standard output.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>The running program.</summary>
    public static class Application
    {
        /// <summary>
        /// Always true in this stub; in Unity it is false in the editor outside Play Mode.
        /// </summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static string dataPath
        {
            get { return Folder(null, "Data"); }
        }

        public static string streamingAssetsPath
        {
            get { return Folder("STANDIN_STREAMING_ASSETS_PATH", "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get { return Folder("STANDIN_PERSISTENT_DATA_PATH", "PersistentData"); }
        }

        private static string Folder(string setting, string name)
        {
            string path = setting == null ? null : Environment.GetEnvironmentVariable(setting);
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(AppContext.BaseDirectory, name);
            }
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }

        /// <summary>Called with each log line, its stack trace and kind.</summary>
        public static event LogCallback logMessageReceived;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static void StandInLog(string message, LogType type)
        {
            logMessageReceived?.Invoke(message, "", type);
        }

        /// <summary>
        /// Here it only sets the flag that stops EngineLoop.Run and RunUntil; in Unity it shuts the
        /// player down and is ignored in the editor.
        /// </summary>
        public static void Quit()
        {
            EngineLoop.s_quit = true;
        }
    }

    /// <summary>The kinds of log line.</summary>
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    /// <summary>The log.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log);
        }

        public static void Log(object message, Object context)
        {
            Write(message, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write(exception, LogType.Exception);
        }

        /// <summary>
        /// Draws nothing in this stub; Unity draws the ray as a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }

        private static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.StandInLog(text, type);
        }
    }

    /// <summary>A data asset; made with CreateInstance.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineLoop.CallScriptableMessage(so, "Awake");
            EngineLoop.CallScriptableMessage(so, "OnEnable");
            return so;
        }
    }
}
