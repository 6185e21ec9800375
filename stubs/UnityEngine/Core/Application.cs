// Stand-in for the Unity engine (UnityEngine.Application): the data folder is set by the host; quit,
// URL and screenshot requests are kept for the host to read.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isPlaying { get { return true; } }
        public static bool QuitRequested { get; set; }
        public static string OpenedURL { get; set; }
        public static string LastScreenshot { get; set; }

        public static void Quit() { QuitRequested = true; }
        public static void OpenURL(string url) { OpenedURL = url; }
        public static void CaptureScreenshot(string filename) { LastScreenshot = filename; }
    }
}
