/*
 * Covers getting the full game's content from the game's server and what that content unlocks.
 * This includes the lobby's update prompt, the world map's download offer, memories and their
 * comics, and leaving a lost level. The two helpers share one flow. Either the player starts with
 * the download already taken, or an offer leads to the main menu, where the patch is confirmed and
 * the lobby is reached again with IsLoadFromServer set. After a download, a reward popup and an
 * announcement appear and have to be closed in that order.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The full game's content, downloaded from the game's server, and what it opens.</summary>
    public class ContentDownloadTests : GameTest
    {
        /// <summary>A player whose tutorial is done, who took the download on the first launch.</summary>
        private static void StartWithContent(params (string key, string value)[] prefs)
        {
            // The download reward popup has to be dismissed before any other lobby button can be
            // tapped. The 60 frames let it close.
            GameRun.NewFolder(prefs);
            GameRun.StartInto<SceneLobby>(download: true);
            Assert.True(TouchScreen.Tap("GUI-Button-Cancel-Download Reward"));
            Engine.Frames(60);
        }

        /// <summary>On the main menu that an offer led to, the patch is confirmed and downloaded.</summary>
        private static void DownloadOnTheMainMenu()
        {
            GameRun.RunInto<SceneMainMenu>();
            // The patch confirmation appears after a variable delay, so the loop taps once per
            // frame for up to 600 frames until it succeeds.
            for (int frame = 0; frame < 600 && !TouchScreen.Tap("GUI-Button-Confirm-PatchConfirm"); frame++)
                Engine.Frame();
            GameRun.RunInto<SceneLobby>(3000);
            // IsLoadFromServer is what later checks use to tell a downloaded save from one that is
            // kept only on the phone.
            Assert.True(SaveGameManager.Instance.SaveGame.IsLoadFromServer);
            Assert.True(TouchScreen.Tap("GUI-Button-Cancel-Download Reward"));
            Engine.Frames(60);
        }

        [Fact]
        public void TheLobbysUpdateDownloadsTheContentAndTheServersAnnouncementFollowsAndCloses()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"));
            GameRun.StartInto<SceneLobby>();
            // The test starts without the download, so the update prompt is offered.
            Assert.False(SaveGameManager.Instance.SaveGame.IsLoadFromServer);

            Assert.True(TouchScreen.Tap("GUI-Button-AnnouncementButtons-DownloadPrompt-Update"));
            DownloadOnTheMainMenu();
            // The announcement shown after the download carries the server's welcome text.
            Assert.Contains("GUI-Text-AnnouncementContent text=\"Welcome to the darkness!\"", GameRun.Screen());
            Assert.True(TouchScreen.Tap("GUI-Button-CloseAnnouncement"));
            Engine.Frames(60);

            Assert.False(SceneManager.Instance.IsAnnouncementsShowing);
            // Closing the announcement clears both the showing flag and the pending close
            // callback, so nothing runs a second time.
            Assert.Null(SceneManager.Instance.OnAnnouncementsClose);
        }

        [Fact]
        public void ConfirmingTheWorldMapsDownloadOfferDownloadsTheContentAndTheWorldOpens()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "3"));
            GameRun.StartInto<SceneLobby>();
            Assert.True(TouchScreen.Tap("GUI-Button-Story"));
            GameRun.RunInto<SceneWorldMap>();
            Assert.True(TouchScreen.Tap("GUI-WorldButton-Lightning-4-Small"));
            // Lightning 4 is locked behind the download. Confirming the offer goes to the main
            // menu to download.
            Assert.True(TouchScreen.Tap("GUI-Button-Confirm-DownloadRewards"));

            DownloadOnTheMainMenu();
            Assert.True(TouchScreen.Tap("GUI-Button-CloseAnnouncement"));
            Assert.True(TouchScreen.Tap("GUI-Button-Story"));
            GameRun.RunInto<SceneWorldMap>();
            Assert.True(TouchScreen.Tap("GUI-WorldButton-Lightning-4-Small"));

            // After the download, the same stage button opens the stage's rewards instead of the
            // download offer.
            Assert.NotNull(TouchScreen.FindActive("GUI-Container-StageRewards"));
        }

        [Fact]
        public void AnElementMemoryOpensItsComic()
        {
            StartWithContent(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"));
            // Wind memory 1 is unlocked in code. Because the save came from the server, opening it
            // shows the comic rather than asking for the download.
            SaveGameManager.Instance.SaveGame.UnlockMemory(WorldElements.Wind, 1);
            Assert.True(TouchScreen.Tap("GUI-Button-Memories"));
            GameRun.RunInto<SceneMemories>();

            Assert.True(TouchScreen.Tap("GUI-Button-Memory-Wind"));
            Engine.Frames(60);

            Assert.Null(TouchScreen.FindActive("GUI-Button-Confirm-DownloadRewards"));
            Assert.NotNull(TouchScreen.FindActive("GUI-Button-ComicContainer"));
        }

        [Fact]
        public void TheDarkMemorysPersonalComicOpensAndKeepsItsOwnCount()
        {
            // The whole flow runs inside the captured log so that any exception logged on the way
            // fails the test at the end.
            string log = GameRun.Output(() =>
            {
                (string, string)[] prefs = { ("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"),
                    ("DarkDotPlayer_MemoryUnlock_DarkINTRO", "1"), ("DarkDotPlayer_MemoryUnlock_DarkPERSONAL", "2") };
                // The prefs set the Dark memory's INTRO count to 1 and its PERSONAL count to 2,
                // with ENDING left unset.
                StartWithContent(prefs);
                Assert.True(TouchScreen.Tap("GUI-Button-CloseAnnouncement"));
                Assert.True(TouchScreen.Tap("GUI-Button-Memories"));
                GameRun.RunInto<SceneMemories>();
                Assert.True(TouchScreen.Tap("GUI-Button-Memory-Dark"));
                Engine.Frames(30);
                Assert.True(TouchScreen.Tap("GUI-Button-DarkMemoryPersonal"));
                Engine.Frames(200);
                Assert.NotNull(TouchScreen.FindActive("GUI-Panel-Panel1"));
                Assert.True(TouchScreen.Tap("GUI-Button-Back"));
                GameRun.RunInto<SceneLobby>();

                // Starting again reloads the save from the prefs, so the checks below read what
                // was persisted, not the in-memory state.
                GameRun.StartInto<SceneLobby>();
                SaveGame save = SaveGameManager.Instance.SaveGame;
                Assert.Equal(new[] { 1, 2, 0 }, new[] { DarkMemoryType.INTRO, DarkMemoryType.PERSONAL, DarkMemoryType.ENDING }
                    .Select(type => save.GetMemoryUnlocked(WorldElements.Dark, type)));
                // Opening the personal comic records reveal state 2 for PERSONAL, which matches
                // its unlock count.
                Assert.Equal(2, save.GetMemoryRevealState(WorldElements.Dark, DarkMemoryType.PERSONAL));
            });
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void LeavingALostLevelReturnsToTheWorldMap()
        {
            StartWithContent(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "3"));
            Assert.True(TouchScreen.Tap("GUI-Button-CloseAnnouncement"));
            GameRun.PlayStage("GUI-WorldButton-Lightning-4-Small");
            Engine.Frames(60);

            new MessageFlockDead();
            Engine.Frames(300);
            // Exiting from the defeat screen, rather than continuing, goes back to the world map
            // instead of the lobby.
            Assert.True(TouchScreen.Tap("GUI-Button-DefeatExit"));

            GameRun.RunInto<SceneWorldMap>();
        }
    }
}
