// Stand-in for the Unity engine (UnityEngine), not Unity itself: time, screen, input, application,
// PlayerPrefs, resources and debug, as the scripts in src/ call them; the host sets what it feeds in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get { return Engine.Step * timeScale; } }
    }

    public static class Screen
    {
        public static int width = 960;
        public static int height = 640;
    }

    public enum TouchPhase { Began, Moved, Ended }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;

        public Touch(Vector2 position, TouchPhase phase) { this.position = position; this.phase = phase; }
    }

    public static class Input
    {
        public static Touch[] touches { get { return Engine.touches; } }

        public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
    }

    public static class Application
    {
        public static string loadedLevelName = string.Empty;

        public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }

        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }

        /// <summary>
        /// Sets a flag the host reads and reports it, instead of ending the process as Unity does.
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.Report("quit");
        }

        /// <summary>
        /// Only reported here; Unity opens the address in the browser.
        /// </summary>
        public static void OpenURL(string url) { Engine.Report("open url: " + url); }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Kept in memory; Save writes Engine.PrefsFile when the host names one.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return s_values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { s_values[key] = value; }
        public static void SetFloat(string key, float value) { s_values[key] = value; }
        public static void SetString(string key, string value) { s_values[key] = value; }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return s_values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static void Save()
        {
            if (Engine.PrefsFile == null) return;
            File.WriteAllLines(Engine.PrefsFile, s_values.Select(p =>
                p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t"
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        internal static void Read(string[] lines)
        {
            s_values.Clear();
            foreach (string[] part in lines.Select(l => l.Split('\t')).Where(p => p.Length == 3))
            {
                if (part[1] == "int") s_values[part[0]] = int.Parse(part[2], CultureInfo.InvariantCulture);
                else if (part[1] == "float") s_values[part[0]] = float.Parse(part[2], CultureInfo.InvariantCulture);
                else s_values[part[0]] = part[2];
            }
        }
    }

    /// <summary>The game's art is not here: each load is a blank placeholder named after its path.</summary>
    public static class Resources
    {
        /// <summary>
        /// A path with no asset still gives a new object here, where Unity returns null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = systemTypeInstance == typeof(Texture2D)
                ? new Texture2D(64, 64)
                : (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = path;
            return asset;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Draws nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }
}
