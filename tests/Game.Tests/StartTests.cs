/*
 * These tests drive the whole game from a fresh save folder seeded with key and value pairs, then
 * either start into a scene or boot to the main menu. They press on-screen elements by name,
 * advance the engine a set number of frames, and check either a text dump of the screen or the
 * state held by the game's managers. GameRun.NewFolder has to run before StartInto or Boot so the
 * game reads the seeded values. The inherited Dispose resets the engine and messages after each
 * test.
 */
using System;
using System.IO;
using System.Linq;
using Amazon;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>From the start through the main menu to the lobby and what it opens.</summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void TheMainMenuReachesTheLobbyWithTheSavedCurrenciesOnTheScreen()
        {
            // Each tuple is a saved key and its value, and the screen dump should show the seeded
            // gold and premium figures as the label texts.
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_CurrentGold_", "1234"), ("DarkDotPlayer_CurrentPremium", "56"));

            GameRun.StartInto<SceneLobby>();

            string screen = GameRun.Screen();
            Assert.Contains("guiTextGold text=\"1234\"", screen);
            Assert.Contains("guiTextPremium text=\"56\"", screen);
        }

        /// <summary>The dialogue sheet loads as well when it ends with a newline.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AFirstPlayGoesToTheIntro(bool sheetEndsWithANewline)
        {
            // The dialogue sheet lives in the shared streaming assets, so this test rewrites the
            // real file in place.
            string sheet = Path.Combine(Application.streamingAssetsPath, "Data", "Master Text Document - Dialogue.tsv");
            string shipped = File.ReadAllText(sheet);
            GameRun.NewFolder();
            try
            {
                if (sheetEndsWithANewline)
                    File.WriteAllText(sheet, shipped + "\n");

                GameRun.StartInto<SceneIntro>();
            }
            finally
            {
                // Restoring the shipped text in finally runs even when startup throws. Without it,
                // every later test would load the sheet with the extra newline.
                File.WriteAllText(sheet, shipped);
            }

            Assert.Contains("GUI-Text-PageDialogue-0 text=\"Long ago, the world was whole.\"", GameRun.Screen());
        }

        [Fact]
        public void AServerMaintenanceShowsItsHoursOnTheMainMenu()
        {
            string folder = GameRun.NewFolder();
            // Only this folder's copy of the app table is changed, so the shared data stays as it
            // was.
            string table = Path.Combine(folder, "Server", "DynamoDB", "DarkDot_App.json");
            Directory.CreateDirectory(Path.GetDirectoryName(table));
            // Replace changes nothing if the text doesn't match exactly, and the test would then
            // fail at the notification check, not here.
            File.WriteAllText(table, File.ReadAllText(Path.Combine(ServerStandIn.DataFolder, "DynamoDB", "DarkDot_App.json"))
                .Replace("\"ServerMaintenenceDowntime\": \"0\"", "\"ServerMaintenenceDowntime\": \"3\""));

            // Boot leaves the game on the main menu instead of entering a scene. The 300 frames
            // give the notice time to appear.
            GameRun.Boot();
            Engine.Frames(300);

            Assert.Contains("GUI-Text-Notif text=\"The server is under maintenance for 3 hours.\"", GameRun.Screen());
        }

        [Fact]
        public void TheDailyLoginRewardIsGivenOnceADay()
        {
            // A last login one day back makes a daily reward due when the lobby opens.
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"),
                ("DarkDotPlayer_LastLogin", DateTime.Now.AddDays(-1).ToString()));
            GameRun.StartInto<SceneLobby>();
            // The count is read before the announcements are dismissed, and it should be exactly
            // one higher afterwards.
            int darklets = PlayerInventoryManager.Instance.Count;
            SkipAnnouncements();
            Assert.NotNull(TouchScreen.FindActive("GUI-Container-DailyLogin"));
            Assert.Equal(darklets + 1, PlayerInventoryManager.Instance.Count);

            // A second start on the same day must show no reward panel and leave the count at the
            // first reward's total.
            GameRun.StartInto<SceneLobby>();
            SkipAnnouncements();
            Assert.Null(TouchScreen.FindActive("GUI-Container-DailyLogin"));
            Assert.Equal(darklets + 1, PlayerInventoryManager.Instance.Count);
        }

        [Fact]
        public void TheLastDaysLoginRewardOfACycleGivesItsThreeCoreParts()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"),
                ("DarkDotPlayer_LastLogin", DateTime.Now.AddDays(-1).ToString()), ("DarkDotPlayer_DailyRewardCycle", "2"), ("DarkDotPlayer_DailyRewardTier", "5"));
            GameRun.StartInto<SceneLobby>();
            // The token sum over every equipment part is the baseline, and the reward should add 3
            // to it.
            int tokens = EquipmentManager.Instance.Equipments.Sum(part => part.mToken);
            SkipAnnouncements();

            Assert.NotNull(TouchScreen.FindActive("GUI-Container-DailyLogin"));
            Assert.Equal(tokens + 3, EquipmentManager.Instance.Equipments.Sum(part => part.mToken));
        }

        /// <summary>
        /// The result of Tap is not checked here, so a missing skip button doesn't fail the test.
        /// The 60 frames let the lobby settle.
        /// </summary>
        private static void SkipAnnouncements()
        {
            TouchScreen.Tap("GUI-Button-AnnouncementButtons-DownloadPrompt-Skip");
            Engine.Frames(60);
        }

        [Theory]
        [InlineData("GUI-Button-LuckyWheel", "GUI-Button-LuckyWheelRoll")]
        [InlineData("GUI-Button-KingBundle", "GUI-Panel-Announcement-King Bundle")]
        [InlineData("GUI-Button-Mail", "GUI-Container-Messages")]
        [InlineData("GUI-Button-Rewards", "GUI-Container-Rewards")]
        [InlineData("GUI-Button-VIP", "GUI-Container-VIP")]
        [InlineData("GUI-Button-Gold", "GUI-Container-ShopNonPremium")]
        [InlineData("GUI-Button-Energy", "GUI-Button-BuyEnergyConfirm")]
        public void ALobbyButtonOpensItsPanel(string button, string panel)
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"));
            GameRun.StartInto<SceneLobby>();
            SkipAnnouncements();

            Assert.True(TouchScreen.Tap(button));
            // Thirty frames give the panel time to activate before it is looked up.
            Engine.Frames(30);

            Assert.NotNull(TouchScreen.FindActive(panel));
        }

        [Fact]
        public void TheSettingsMusicSwitchSilencesTheMusicLayer()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"));
            GameRun.StartInto<SceneLobby>();
            Assert.Contains("audio BGM clip=bgm_menu loop=True volume=1", GameRun.Screen());

            Assert.True(TouchScreen.Tap("GUI-Button-Settings"));
            Assert.True(TouchScreen.Tap("GUI-Button-BGM"));

            // The switch sets the music layer's volume to 0 and also clears the saved flag.
            Assert.Contains("audio BGM clip=bgm_menu loop=True volume=0", GameRun.Screen());
            Assert.False(SaveGameManager.Instance.SaveGame.AudioBGM);
        }

        [Fact]
        public void SwitchingTheLanguageInTheSettingsChangesTheShownText()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"));
            GameRun.StartInto<SceneLobby>();
            Assert.True(TouchScreen.Tap("GUI-Button-Settings"));
            Assert.Contains("text=\"SETTINGS\"", GameRun.Screen());

            Assert.True(TouchScreen.Tap("GUI-Button-Language"));
            // The lobby is started again after the language tap, and the settings title is then
            // expected in the other language.
            GameRun.StartInto<SceneLobby>();
            Assert.True(TouchScreen.Tap("GUI-Button-Settings"));

            Assert.Contains("text=\"设置\"", GameRun.Screen());
        }
    }
}
