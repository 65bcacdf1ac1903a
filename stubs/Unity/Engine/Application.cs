// Stand-in for Unity's UnityEngine.Time, Application, Debug, PlayerPrefs, Screen, QualitySettings and SleepTimeout (headless).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>A virtual clock: each frame advances it by a fixed step (see Engine.RunFrame).</summary>
    public static class Time
    {
        internal static double s_time;
        internal static double s_unscaledTime;

        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        /// <summary>
        /// Unlike Unity, which reads the real clock here, this stub returns the virtual unscaled
        /// time, so it only moves when frames run.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>From the environment variable PHONICS_DATA_PATH; by default ~/.local/share/phonics.</summary>
        public static string persistentDataPath
        {
            get
            {
                string t_path = Environment.GetEnvironmentVariable("PHONICS_DATA_PATH");
                if (string.IsNullOrEmpty(t_path))
                    t_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "phonics");
                Directory.CreateDirectory(t_path);
                return t_path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// Fixed in this stub; Unity gives the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0.0"; } }
        /// <summary>The stand-in runs headless on Linux.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>Ends the player: the command reader returns.</summary>
        public static void Quit() { Engine.QuitRequested = true; }

        /// <summary>
        /// This stub only prints the URL; Unity opens it in the default browser.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation { isDone = true }; }

        static bool s_inLog;
        static string s_lastShown;
        static int s_repeats;

        /// <summary>Shows the message on the console (a run of identical ones once, then their count) and raises logMessageReceived.</summary>
        internal static void Log(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Log || Environment.GetEnvironmentVariable("PHONICS_VERBOSE") == "1")
            {
                string t_text = type == LogType.Log ? condition : type + ": " + condition + (type == LogType.Exception ? "\n" + stackTrace : "");
                if (t_text == s_lastShown) s_repeats++;
                else
                {
                    if (s_repeats > 0) Console.Error.WriteLine("(the message above repeated " + s_repeats + " more times)");
                    s_repeats = 0;
                    s_lastShown = t_text;
                    Console.Error.WriteLine(t_text);
                }
            }
            if (s_inLog) return;
            s_inLog = true;
            try { logMessageReceived?.Invoke(condition, stackTrace, type); }
            catch (Exception e) { Console.Error.WriteLine("Exception in logMessageReceived: " + e); }
            finally { s_inLog = false; }
        }
    }

    /// <summary>Raises Application.logMessageReceived; the console shows warnings, errors and exceptions (everything when PHONICS_VERBOSE=1).</summary>
    public static class Debug
    {
        public static void Log(object message) { Application.Log(ToText(message), "", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(ToText(message), "", LogType.Warning); }
        public static void LogError(object message) { Application.Log(ToText(message), "", LogType.Error); }
        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            string[] t_lines = (exception.StackTrace ?? "").Split('\n');
            string t_stack = string.Join("\n", Array.FindAll(t_lines, l => !l.Contains(" System.Reflection.")));
            Application.Log(exception.GetType().Name + ": " + exception.Message, t_stack, LogType.Exception);
        }

        static string ToText(object message) { return message == null ? "Null" : message.ToString(); }
    }

    /// <summary>Kept in PlayerPrefs.json in persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (s_prefs == null)
                {
                    s_prefs = new Dictionary<string, string>();
                    try { if (File.Exists(FilePath)) s_prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)); }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs could not be read: " + e.Message); }
                }
                return s_prefs;
            }
        }

        static void Set(string key, string value) { Prefs[key] = value; Save(); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out string v) && v.StartsWith("i:") && int.TryParse(v.Substring(2), out int i) ? i : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1920 by 1080 here, while Unity reports the actual window
        /// or display size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
