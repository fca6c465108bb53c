// Stand-in for UnityEngine.Debug and LogType (engine): writes to the console and raises Application.logMessageReceived.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static readonly object gate = new object();

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) =>
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", exception.ToString());
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// The context argument is ignored in this stub, while Unity uses it to link the message to
        /// that object in the editor console.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }

        static void Write(LogType type, object message, string stackTrace = null, string consoleText = null)
        {
            string text = message == null ? "Null" : message.ToString();
            if (stackTrace == null) stackTrace = type == LogType.Log || type == LogType.Warning ? "" : new StackTrace(2, false).ToString();
            string prefix = type switch
            {
                LogType.Warning => "Warning: ",
                LogType.Error => "Error: ",
                LogType.Assert => "Assert: ",
                LogType.Exception => "Exception: ",
                _ => ""
            };
            lock (gate)
            {
                Console.WriteLine(prefix + (consoleText ?? text));
            }
            // Like Unity, logMessageReceived is raised on the main thread only.
            if (Engine.IsMainThread) Application.RaiseLog(text, stackTrace, type);
        }
    }
}
