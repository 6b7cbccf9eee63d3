// Stand-ins for the Unity engine's static services: PlayerPrefs (kept in GAME_DATA_DIR/PlayerPrefs.txt,
// one key=value a line), QualitySettings, AudioListener, Social, Mathf, Debug and the value types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class PlayerPrefs {
        internal static Dictionary<string, string> prefs;

        static string FilePath => Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? ".", "PlayerPrefs.txt");

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l.Split('=', 2)[0], l => l.Split('=', 2)[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : defaultValue;

        /// <summary>
        /// Values are all text here, so GetString also returns what SetInt stored, whereas Unity
        /// keeps the types apart and gives the default.
        /// </summary>
        public static string GetString(string key, string defaultValue = "") =>
            Prefs.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        /// <summary>
        /// Each change rewrites the file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetString(string key, string value) {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteKey(string key) {
            Prefs.Remove(key);
            Save();
        }

        static void Save() => File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static class QualitySettings {
        internal static int level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;

        public static int GetQualityLevel() => level;
    }

    public static class AudioListener {
        public static float volume { get; set; } = 1f;
    }

    public static class Social {
        public static SocialPlatforms.ISocialPlatform Active { get; set; }
    }

    public static class Mathf {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion {
        public static Quaternion identity => new Quaternion();
    }
}

namespace UnityEngine.SocialPlatforms {
    public interface ISocialPlatform {
    }
}
