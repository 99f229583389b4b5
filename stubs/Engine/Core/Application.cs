// Stand-in for Unity 4's UnityEngine.Application: level loading (at the end of the frame), the loaded
// level's name, Quit, CaptureScreenshot (writes a blank placeholder PNG), reachability and version.
using System.IO;
using StandIn;

namespace UnityEngine
{
    public static class Application
    {
        internal static string levelName = "";

        public static string loadedLevelName { get { return levelName; } }

        public static string unityVersion { get { return "4.6.9f1"; } }

        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

        // Takes effect at the end of the current frame.
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }

        public static void Quit() { Engine.QuitRequested = true; }

        // A valid 1x1 white PNG stands in for the picture.
        static readonly byte[] BlankPng =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x02, 0x00, 0x00, 0x00, 0x90, 0x77, 0x53,
            0xDE, 0x00, 0x00, 0x00, 0x0C, 0x49, 0x44, 0x41, 0x54, 0x78, 0xDA, 0x63, 0xF8, 0xFF, 0xFF, 0x3F,
            0x00, 0x05, 0xFE, 0x02, 0xFE, 0x33, 0x12, 0x95, 0x14, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E,
            0x44, 0xAE, 0x42, 0x60, 0x82
        };

        public static void CaptureScreenshot(string filename, int superSize)
        {
            try
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllBytes(filename, BlankPng);
            }
            catch (System.Exception ex)
            {
                Engine.Write("Error: CaptureScreenshot failed: " + ex.Message);
            }
        }
    }
}
