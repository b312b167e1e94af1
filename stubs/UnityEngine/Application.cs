// Stand-in for the Unity engine's Application. Its folders lie under the program's folder
// (StreamingAssets/ is copied there) and one run folder, persistentDataPath, that the start or a
// test names.
using System;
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
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        /// <summary>The game's version, as its player settings name it.</summary>
        public static string version { get; set; } = "1.0.0";

        public static string identifier { get; set; } = "com.example.game";

        /// <summary>A phone on this machine's local network, where the game's server stand-in is.</summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        private static string s_persistentDataPath = Path.Combine(AppContext.BaseDirectory, "run");

        /// <summary>Not Unity's: names the run folder that persistentDataPath and PlayerPrefs use.</summary>
        public static void SetPersistentDataPath(string folder)
        {
            Directory.CreateDirectory(folder);
            s_persistentDataPath = folder;
            PlayerPrefs.Reload();
        }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        internal static bool s_quitting;

        public static void Quit()
        {
            if (s_quitting)
                return;
            s_quitting = true;
            Engine.Quit();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }
}
