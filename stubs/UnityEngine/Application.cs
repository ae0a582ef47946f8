// Stand-in for the Unity engine (UnityEngine): Application, Screen, Time and Debug. Not the real engine.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// Always Android here, whatever the host, while Unity reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>
        /// Always reachable here, even without a network.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        // PERSISTENT_DATA_PATH when set, else PersistentData beside the program; created on access.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineLoop.RequestQuit();
        }
    }

    /// <summary>
    /// Fixed values here, while Unity reports the device's own screen size and dpi.
    /// </summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static float dpi
        {
            get { return 420f; }
        }
    }

    // Simulated time: every frame is EngineLoop.FrameTime long.
    public static class Time
    {
        public static float time
        {
            get { return (float)EngineLoop.now; }
        }

        public static float deltaTime
        {
            get { return EngineLoop.FrameTime; }
        }

        public static float fixedDeltaTime
        {
            get { return EngineLoop.FrameTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(EngineLoop.now - EngineLoop.levelStart); }
        }

    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }
}
