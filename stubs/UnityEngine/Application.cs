// Stand-in for Unity's player services (UnityEngine.Application, RuntimePlatform, PlayerPrefs,
// Screen, SleepTimeout, Time, Debug): the desktop editor's answers, its folders taken from the settings;
// PlayerPrefs kept in a file; Debug writes to the console.
using System;
using System.Collections.Generic;
using System.IO;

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

        private static string sFoundDataPath;

        // UNITY_DATA_PATH, else the tree's src/Assets found above the current folder or the assembly's folder.
        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    if (sFoundDataPath == null)
                    {
                        sFoundDataPath = FindAssets(Directory.GetCurrentDirectory())
                            ?? FindAssets(Path.GetDirectoryName(typeof(Application).Assembly.Location));
                    }
                    path = sFoundDataPath;
                    if (path == null)
                    {
                        throw new DirectoryNotFoundException("src/Assets not found above the current folder; set UNITY_DATA_PATH");
                    }
                }
                return Path.GetFullPath(path).Replace('\\', '/');
            }
        }

        private static string FindAssets(string folder)
        {
            for (DirectoryInfo dir = new DirectoryInfo(folder); dir != null; dir = dir.Parent)
            {
                string assets = Path.Combine(dir.FullName, "src", "Assets");
                if (Directory.Exists(assets))
                {
                    return assets;
                }
            }
            return null;
        }

        // UNITY_PERSISTENT_DATA_PATH, read at every call, else <temp>/persistent; the folder is created.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "persistent");
                }
                path = Path.GetFullPath(path).Replace('\\', '/');
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            throw new NotImplementedException("[engine]");
        }

        public static void LoadLevel(int index)
        {
            throw new NotImplementedException("[engine]");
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

    // The keys live in persistentDataPath/PlayerPrefs.txt, one "int|string key value" a line (key and
    // value escaped as in URIs); the file is written on each Set and read again when the folder changes.
    public sealed class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        private static Dictionary<string, object> sValues = new Dictionary<string, object>();
        private static string sFolder;

        private static Dictionary<string, object> Values()
        {
            string folder = Application.persistentDataPath;
            if (folder != sFolder)
            {
                sValues = new Dictionary<string, object>();
                sFolder = folder;
                string file = Path.Combine(folder, FileName);
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] parts = line.Split(' ');
                        if (parts.Length != 3)
                        {
                            continue;
                        }
                        string key = Uri.UnescapeDataString(parts[1]);
                        string value = Uri.UnescapeDataString(parts[2]);
                        if (parts[0] == "int")
                        {
                            sValues[key] = int.Parse(value);
                        }
                        else
                        {
                            sValues[key] = value;
                        }
                    }
                }
            }
            return sValues;
        }

        private static void Set(string key, object value)
        {
            Dictionary<string, object> values = Values();
            values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                lines.Add((pair.Value is int ? "int " : "string ") + Uri.EscapeDataString(pair.Key) + " "
                    + Uri.EscapeDataString(pair.Value.ToString()));
            }
            File.WriteAllLines(Path.Combine(sFolder, FileName), lines);
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        // A key missing or holding a string gives the default, as in Unity.
        public static int GetInt(string key, int defaultValue)
        {
            object value;
            if (Values().TryGetValue(key, out value) && value is int)
            {
                return (int)value;
            }
            return defaultValue;
        }

        public static string GetString(string key)
        {
            object value;
            if (Values().TryGetValue(key, out value) && value is string)
            {
                return (string)value;
            }
            return "";
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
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
