// Stand-in for the Unity engine's runtime services: Time, Input, Screen, SystemInfo, Application,
// Debug, PlayerPrefs, Resources, JsonUtility, LayerMask, Physics, Social and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {

    public static class Time {
        public static float deltaTime, smoothDeltaTime, time;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape, Menu }

    public struct Touch {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input {
        internal static Touch[] s_Touches = new Touch[0];
        internal static KeyCode[] s_KeysUp = new KeyCode[0];

        public static Touch[] touches { get { return s_Touches; } }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }
    }

    /// <summary>The phone's screen and figures; the host sets them.</summary>
    public static class Screen {
        public static int width, height;
    }

    public static class SystemInfo {
        public static string operatingSystem = "";
        public static int processorCount, systemMemorySize;
    }

    public static class Application {
        public static int targetFrameRate = -1;

        /// <summary>The level loads at the end of this frame.</summary>
        public static void LoadLevel(string name) { Player.RequestLevel(name); }
        public static void LoadLevel(int index) { Player.RequestLevel(Player.levels[index]); }
        /// <summary>
        /// Only sets the flag the host reads. In Unity, Quit ends the player; here nothing stops
        /// and no OnApplicationQuit is sent.
        /// </summary>
        public static void Quit() { Player.quitRequested = true; }
        /// <summary>
        /// Only logs the address, where Unity opens it in the browser or store. The menu tests look
        /// for this log line.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Debug {
        public static bool isDebugBuild;
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    /// <summary>Kept in the file the host opens; written on Save.</summary>
    public static class PlayerPrefs {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static string s_File;

        public static void Open(string file) {
            s_File = file;
            s_Values.Clear();
            if (File.Exists(file)) {
                foreach (string[] line in File.ReadAllLines(file).Select(l => l.Split('\t'))) {
                    s_Values[line[1]] = line[0] == "i" ? int.Parse(line[2]) : (object)line[2];
                }
            }
        }

        public static void Save() {
            if (s_File != null) File.WriteAllLines(s_File, s_Values.Select(p => (p.Value is int ? "i\t" : "s\t") + p.Key + "\t" + p.Value));
        }

        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void DeleteAll() { s_Values.Clear(); }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static void SetString(string key, string value) { s_Values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) {
            object value;
            return s_Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") {
            object value;
            return s_Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }
    }

    public class TextAsset : Object {
        public string text;
    }

    /// <summary>Prefabs the host registers, and text files in the Resources folder beside the program.</summary>
    public static class Resources {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object {
            Object asset;
            if (s_Assets.TryGetValue(path, out asset)) return asset as T;
            if (typeof(T) != typeof(TextAsset)) return null;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }
    }

    public static class JsonUtility {
        public static T FromJson<T>(string json) {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public struct LayerMask {
        static readonly List<string> s_Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        public int value;

        /// <summary>Unity's built-in layers, then the names the host adds from layer 8 on.</summary>
        public static int NameToLayer(string layerName) { return s_Layers.IndexOf(layerName); }

        public static int AddLayer(string layerName) {
            if (!s_Layers.Contains(layerName)) s_Layers.Add(layerName);
            return NameToLayer(layerName);
        }
    }

    public static class Physics {
        /// <summary>The active sphere colliders on the mask's layers that touch the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
            // Only SphereColliders are found, by comparing the distance between centres with the
            // sum of the radii. Unity's query returns colliders of any shape.
            return Player.s_Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.m_Components).OfType<SphereCollider>()
                .Where(c => Vector3.Distance(c.transform.position + c.center, position) <= radius + c.radius).ToArray();
        }
    }

    /// <summary>Stand-in for the sign-in service: the local user signs in when asked.</summary>
    public static class Social {
        public class LocalUser {
            public bool authenticated;

            /// <summary>
            /// Always succeeds at once and calls back with true, where the real service can fail or
            /// answer later.
            /// </summary>
            public void Authenticate(Action<bool> callback) {
                authenticated = true;
                Debug.Log("Social: signed in");
                callback(true);
            }
        }

        public static LocalUser localUser = new LocalUser();

        public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboard UI"); }
        public static void ShowAchievementsUI() { Debug.Log("Social: achievements UI"); }

        /// <summary>
        /// Always calls back with true and keeps nothing, where the real call can fail.
        /// </summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            Debug.Log("Social: progress " + achievementID + " " + progress);
            if (callback != null) callback(true);
        }
    }

    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>
    /// The text is dropped, while Unity's attribute keeps it in its header field. Tooltip and Range
    /// below drop theirs too.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute {
        public HeaderAttribute(string header) { }
    }

    public sealed class TooltipAttribute : PropertyAttribute {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class RangeAttribute : PropertyAttribute {
        public RangeAttribute(float min, float max) { }
    }

    public interface ISerializationCallbackReceiver {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
