// Stand-in for UnityEngine (Unity engine): Application (paths, version, OpenURL, Quit, log events).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".melrevex");

        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>
        /// Fixed here, as is productName; Unity reads both from the project's settings.
        /// </summary>
        public static string version
        {
            get { return "1.0"; }
        }

        public static string productName
        {
            get { return "Melrevex"; }
        }

        public static string persistentDataPath
        {
            get { return dataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>
        /// Only prints the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        internal static void ResetAll(string path)
        {
            dataPath = path;
            logMessageReceivedThreaded = null;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback threaded = logMessageReceivedThreaded;
            if (threaded != null)
            {
                threaded(condition, stackTrace, type);
            }
        }
    }
}
