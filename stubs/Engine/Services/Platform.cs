// Stand-in for Unity 4's platform services: UnityEngine.QualitySettings, Screen, SystemInfo, Resources,
// NetworkReachability, Social with UnityEngine.SocialPlatforms (ILocalUser, IAchievement), and the namespace
// UnityEngine.UI (which the scripts import but do not use).
// Fixed plain values: a 1920 x 1080 screen, six quality levels, nobody signed in, no art (Resources.Load gives a
// blank texture).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class QualitySettings
    {
        const int DefaultLevel = 3;
        static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = DefaultLevel;

        public static string[] names { get { return (string[])levelNames.Clone(); } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Math.Max(0, Math.Min(levelNames.Length - 1, index)); }
        public static void IncreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(level + 1, applyExpensiveChanges); }
        public static void DecreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(level - 1, applyExpensiveChanges); }

        internal static void Reset() { level = DefaultLevel; }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static bool lockCursor;
        public static bool showCursor = true;

        internal static void Reset() { lockCursor = false; showCursor = true; }
    }

    public static class SystemInfo
    {
        public static int graphicsShaderLevel { get { return 30; } }
        public static string operatingSystem { get { return "Stand-in OS"; } }
        public static string processorType { get { return "Stand-in CPU"; } }
        public static string graphicsDeviceName { get { return "Stand-in Graphics"; } }
        public static int systemMemorySize { get { return 4096; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Texture2D> loaded = new Dictionary<string, Texture2D>();

        // The art is missing: every name gives a blank placeholder texture with that name (the same one per name).
        public static Object Load(string path)
        {
            if (path == null) return null;
            Texture2D t;
            if (!loaded.TryGetValue(path, out t) || t == null)
            {
                t = new Texture2D(2, 2);
                t.name = path;
                loaded[path] = t;
            }
            return t;
        }

        internal static void Reset() { loaded.Clear(); }
    }

    public static class Social
    {
        static readonly ILocalUser user = new StandInLocalUser();

        // Nobody signs in: Authenticate's callback gets false.
        public static ILocalUser localUser { get { return user; } }
        public static void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public static void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }

        sealed class StandInLocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
            public bool authenticated { get { return false; } }
            public string userName { get { return ""; } }
            public string id { get { return "0"; } }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }
}

namespace UnityEngine.UI
{
    // Only so that `using UnityEngine.UI;` compiles; the scripts use no type from this namespace.
    public static class StandInUiNamespace { }
}
