// Stand-in for Unity's Application, Time, Screen, SystemInfo, Resources and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = 60;

        /// <summary>The env setting PERSISTENT_DATA_PATH moves it (each test uses its own folder).</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuizGame");
                }
                return path;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    /// <summary>A fixed portrait phone screen.</summary>
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "standin-device-" + Environment.MachineName; } }
    }

    /// <summary>Load gives what the scene registered for that path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) { _assets[path] = asset; }

        public static Object Load(string path)
        {
            return _assets.TryGetValue(path, out Object asset) ? asset : null;
        }
    }

    /// <summary>Each line goes to the console and to Lines, where the tests read it.</summary>
    public static class Debug
    {
        public static readonly List<string> Lines = new List<string>();

        static void Write(string line)
        {
            Lines.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception exception) { Write("Exception: " + exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n')[0].Trim()); }
    }
}
