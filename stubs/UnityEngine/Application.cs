// Stands in for Unity's engine: Application, QualitySettings and Resources (platform settings).
using System;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Fixed here; Unity returns the app's version.
        /// </summary>
        public static string version => "1.0";

        public static void Quit() => EngineHost.Quit();

        /// <summary>
        /// Prints the link; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public sealed class QualitySettings
    {
        internal static int level;

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index) => level = index;
    }

    public sealed class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { progressValue = 1f, done = true };
    }
}
