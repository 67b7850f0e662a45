// Stand-in for Unity's Application, Screen, Debug, PlayerPrefs (kept in a file) and Resources (PNG textures in a
// Resources folder next to the program).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;

        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return Path.GetFullPath(string.IsNullOrEmpty(path) ? "Data" : path).TrimEnd('/', '\\');
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Width and height are fixed at 1080 by 1920 here, unlike Unity, which reports the
            // actual screen size.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFrom;

        static Dictionary<string, object> Values()
        {
            string path = Environment.GetEnvironmentVariable("UNITY_PREFS_FILE");
            path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "prefs.txt" : path);
            if (path != loadedFrom)
            {
                loadedFrom = path;
                values.Clear();
                foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
                {
                    string[] p = line.Split('\t', 3);
                    if (p.Length == 3)
                    {
                        values[p[0]] = p[1] == "int" ? int.Parse(p[2]) : (object)p[2];
                    }
                }
            }
            return values;
        }

        static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                lines.Add(pair.Key + (pair.Value is int ? "\tint\t" : "\tstring\t") + pair.Value);
            }
            File.WriteAllLines(loadedFrom, lines);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values().TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            // Every set is written to the prefs text file at once, unlike Unity, which keeps
            // changes in memory until Save or quit.
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values().TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values().Clear();
            Save();
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            // Only PNG files under a Resources folder beside the program load here, as textures
            // sized from the PNG header; Unity loads any asset type from its Resources folders.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!loaded.TryGetValue(path, out Object found) && File.Exists(file))
            {
                byte[] png = File.ReadAllBytes(file);
                found = new Texture
                {
                    name = Path.GetFileName(path),
                    width = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)),
                    height = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))
                };
                loaded[path] = found;
            }
            return found as T;
        }
    }
}
