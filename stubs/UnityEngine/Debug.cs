// Stands in for Unity's engine: Debug and LogType (console output and the log event).
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public class Debug
    {
        public static void Log(object message) => Emit(message, LogType.Log);

        /// <summary>
        /// The context is dropped; Unity uses it only to highlight that object in the editor when
        /// the log entry is clicked.
        /// </summary>
        public static void Log(object message, Object context) => Emit(message, LogType.Log);

        public static void LogWarning(object message) => Emit(message, LogType.Warning);

        public static void LogWarning(object message, Object context) => Emit(message, LogType.Warning);

        public static void LogError(object message) => Emit(message, LogType.Error);

        public static void LogError(object message, Object context) => Emit(message, LogType.Error);

        // Draws nothing: there is no scene view.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        internal static void LogException(Exception exception)
        {
            Write($"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "", LogType.Exception);
        }

        private static void Emit(object message, LogType type)
        {
            var stack = type == LogType.Error ? new System.Diagnostics.StackTrace(2, false).ToString() : "";
            Write(message?.ToString() ?? "Null", stack, type);
        }

        private static void Write(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? condition : $"{type}: {condition}");
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
