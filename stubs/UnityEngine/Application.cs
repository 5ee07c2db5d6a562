// Stand-in for Unity's player services (UnityEngine.Application, RuntimePlatform, PlayerPrefs,
// Screen, SleepTimeout, Time, Debug): the desktop editor's answers; Debug writes to the console.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public sealed class Application
    {
        // The stand-in plays the part of the Unity Editor.
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.WindowsEditor; }
        }

        public static int loadedLevel { get; internal set; }

        public static string dataPath
        {
            get { throw new NotImplementedException("[engine]"); }
        }

        public static string persistentDataPath
        {
            get { throw new NotImplementedException("[engine]"); }
        }

        public static string streamingAssetsPath
        {
            get { throw new NotImplementedException("[engine]"); }
        }

        // The host gets the request (PlayerLoop.LevelRequested); the scene's objects go at the end of the frame.
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            PlayerLoop.LoadLevel(levelName);
            AsyncOperation operation = new AsyncOperation();
            operation.isDone = true;
            return operation;
        }

        public static void LoadLevel(int index)
        {
            loadedLevel = index;
            PlayerLoop.LoadLevel(index.ToString());
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
        }
    }

    public sealed class PlayerPrefs
    {
        public static bool HasKey(string key)
        {
            throw new NotImplementedException("[engine]");
        }

        public static int GetInt(string key)
        {
            throw new NotImplementedException("[engine]");
        }

        public static int GetInt(string key, int defaultValue)
        {
            throw new NotImplementedException("[engine]");
        }

        public static string GetString(string key)
        {
            throw new NotImplementedException("[engine]");
        }

        public static void SetInt(string key, int value)
        {
            throw new NotImplementedException("[engine]");
        }

        public static void SetString(string key, string value)
        {
            throw new NotImplementedException("[engine]");
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public sealed class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public sealed class Time
    {
        private static float sTimeScale = 1f;

        public static float deltaTime { get; internal set; }

        // The frame time before scaling (NGUI's RealTime reads it).
        public static float unscaledDeltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float timeScale
        {
            get { return sTimeScale; }
            set { sTimeScale = value; }
        }
    }

    public sealed class Debug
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
