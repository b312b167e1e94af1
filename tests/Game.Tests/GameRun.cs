using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>The program as the start runs it, in a run folder of the test's own.</summary>
    public static class GameRun
    {
        /// <summary>A fresh engine over a new run folder holding these saved preferences.</summary>
        public static string NewFolder(params (string key, string value)[] prefs)
        {
            Engine.Reset();
            Messenger.CleanUp();
            ItemSettings.LuckyWheelRewards = null; // as a new process has it, before a save is loaded
            string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "PlayerPrefs.txt"), prefs.Select(p => p.key + "\t" + p.value));
            Application.SetPersistentDataPath(folder);
            return folder;
        }

        /// <summary>Boots the program as a new process of it does: nobody signed in yet.</summary>
        public static void Boot()
        {
            Engine.Reset();
            Messenger.CleanUp();
            typeof(Singleton<UserDataManager>).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Facebook.Unity.FB.LogOut();
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            Program.Boot();
        }

        /// <summary>
        /// Boots the program and signs in (as a guest unless another login button is named) until
        /// the named scene is running; the content download that a first launch offers is taken,
        /// or declined.
        /// </summary>
        public static T StartInto<T>(bool download = false, string login = "GUI-Button-Guest") where T : SceneGUI
        {
            Boot();
            for (int frame = 0; frame < 6000; frame++)
            {
                Engine.Frame();
                TouchScreen.Tap(download ? "GUI-Button-Confirm-DownloadRewards" : "GUI-Button-Cancel-DownloadRewards");
                TouchScreen.Tap(login);
                T scene = UnityEngine.Object.FindObjectOfType<T>();
                if (scene != null && scene.IsInit && SceneManager.Instance.m_currentState == SceneManager.SCENESTATE.SCENE_PLAYING)
                    return scene;
            }
            throw new Exception(typeof(T).Name + " not reached; screen:\n" + string.Join("\n", ScreenContents.Lines()));
        }

        /// <summary>Runs frames until a scene of that type is playing.</summary>
        public static T RunInto<T>(int frames = 600) where T : SceneGUI
        {
            for (int frame = 0; frame < frames; frame++)
            {
                Engine.Frame();
                T scene = UnityEngine.Object.FindObjectOfType<T>();
                if (scene != null && SceneManager.Instance.m_currentState == SceneManager.SCENESTATE.SCENE_PLAYING)
                    return scene;
            }
            throw new Exception(typeof(T).Name + " not reached; screen:\n" + Screen());
        }

        /// <summary>From the lobby, opens the world map and plays that stage until its level is running.</summary>
        public static void PlayStage(string worldButton)
        {
            Xunit.Assert.True(TouchScreen.Tap("GUI-Button-Story"));
            RunInto<SceneWorldMap>();
            Xunit.Assert.True(TouchScreen.Tap(worldButton));
            Xunit.Assert.True(TouchScreen.Tap("GUI-Button-RewardsPlay"));
            Xunit.Assert.True(TouchScreen.Tap("GUI-Button-IntelConfirm"));
            RunInto<SceneInGame>();
        }

        public static string Screen()
        {
            return string.Join("\n", ScreenContents.Lines());
        }

        /// <summary>What the program writes while these steps run.</summary>
        public static string Output(Action steps)
        {
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                steps();
            }
            finally
            {
                Console.SetOut(console);
            }
            return log.ToString();
        }
    }
}
