/*
 * Walks the Challenges menu into the daily dungeon, the powered boss and the boss rush, driving
 * each one through its buttons. The tests check the counters in the save that limit or record
 * attempts, and the start mode that LevelManager is given. Each test seeds a prefs folder that has
 * the tutorials and early stages cleared. Some tests add a spent counter, extra gold, or a save
 * downloaded from the game's server, which the boss rush needs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The challenges: the daily dungeon, the boss rush and its consumables.</summary>
    public class ChallengeTests : GameTest
    {
        [Fact]
        public void TheDailyDungeonRefusesAnAttemptOnceTheDaysAreSpent()
        {
            // Zero attempts left is seeded directly, so the daily dungeon has nothing left to
            // spend.
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "3"),
                ("DarkDotPlayer_DailyDungeonAttemptsLeft", "0"));
            GameRun.StartInto<SceneLobby>();
            Assert.True(TouchScreen.Tap("GUI-Button-Challenges"));
            GameRun.RunInto<SceneChallenges>();
            Assert.True(TouchScreen.Tap("GUI-Button-DailyDungeon"));
            GameRun.RunInto<SceneDailyDungeon>();

            Assert.True(TouchScreen.Tap("GUI-Button-XP"));
            Engine.Frames(30);

            // The run's title appears in upper case only once an attempt is started. Its absence,
            // together with the unchanged counter and scene, shows that the attempt was refused.
            Assert.DoesNotContain(SceneText.Localized.DailyDungeon_XPRun.ToUpper(), GameRun.Screen());
            Assert.Equal(0, SaveGameManager.Instance.SaveGame.NumDailyDungeonAttemptsLeft);
            Assert.Equal("SceneDailyDungeon", SceneManager.Instance.SceneName);
        }
    
        [Fact]
        public void ADailyDungeonRunStartsFromATierOfAnElementOpenToday()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "3"));
            GameRun.StartInto<SceneLobby>();
            Assert.True(TouchScreen.Tap("GUI-Button-Challenges"));
            GameRun.RunInto<SceneChallenges>();
            Assert.True(TouchScreen.Tap("GUI-Button-DailyDungeon"));
            GameRun.RunInto<SceneDailyDungeon>();
            // The count is read before the run so that the test does not depend on how many
            // attempts a day starts with.
            int attempts = SaveGameManager.Instance.SaveGame.NumDailyDungeonAttemptsLeft;

            Assert.True(TouchScreen.Tap("GUI-Button-XP"));
            // Start stays hidden until both an element and a tier have been picked.
            Assert.Null(TouchScreen.FindActive("GUI-Button-Start"));
            // Which elements are open depends on the day, so the first element button that is
            // active is taken rather than a named one.
            GameObject open = Engine.AllObjects().First(o => o.name.StartsWith("GUI-Button-PickElem-") && o.activeInHierarchy);
            TouchScreen.Tap(open);
            Assert.True(TouchScreen.Tap("GUI-Button-Tier-0"));
            Assert.True(TouchScreen.Tap("GUI-Button-Start"));
            GameRun.RunInto<SceneInGame>();

            // Entering the level spends exactly one attempt.
            Assert.Equal(attempts - 1, SaveGameManager.Instance.SaveGame.NumDailyDungeonAttemptsLeft);
            Assert.Equal(StartModeType.DAILY_DUNGEON, LevelManager.Instance.StartMode);
        }

        [Fact]
        public void APoweredBossFightQuitOrTimedOutCountsATry()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "4"));
            GameRun.StartInto<SceneLobby>();
            Assert.True(TouchScreen.Tap("GUI-Button-Challenges"));
            GameRun.RunInto<SceneChallenges>();
            Assert.True(TouchScreen.Tap("GUI-Button-PowerBoss"));
            GameRun.RunInto<ScenePoweredBoss>();
            Assert.True(TouchScreen.Tap("GUI-Button-BossSelect-Wind"));
            Assert.True(TouchScreen.Tap("GUI-Button-Start"));
            Assert.True(TouchScreen.Tap("GUI-Button-Confirm-BossSelectConfirm"));
            GameRun.RunInto<SceneInGame>();
            SaveGame save = SaveGameManager.Instance.SaveGame;
            // A try is counted as soon as the fight is entered, before anything is played.
            Assert.Equal(1, save.PowerBossTries);

            Assert.True(TouchScreen.Tap("GUI-Button-Pause"));
            Assert.True(TouchScreen.Tap("GUI-Button-WorldMap"));
            // Leaving through the pause menu and the world map still counts a second try.
            Assert.True(TouchScreen.Tap("GUI-Button-LSContinue"));
            GameRun.RunInto<ScenePoweredBoss>();
            Assert.Equal(2, save.PowerBossTries);

            Assert.True(TouchScreen.Tap("GUI-Button-Start"));
            GameRun.RunInto<SceneInGame>();
            // About 2200 frames with no input is long enough for the fight to time out into
            // defeat, which counts the third try.
            Engine.Frames(2200);
            Assert.NotNull(TouchScreen.FindActive("GUI-Container-Defeat"));
            Assert.Equal(3, save.PowerBossTries);
        }

        [Fact]
        public void ABossRushLoadsItsFirstBossAndUsesUpTheConsumablesTakenIn()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "3"),
                ("DarkDotPlayer_CurrentGold_", "500"));
            // The current stage type is reset because an earlier test in the same process may have
            // left one set.
            ManagerSettings.World_CurrentStageType = StageTypes.None; // as a fresh start has it, no stage played yet
            // The boss rush opens for a save whose content came from the game's server.
            GameRun.StartInto<SceneLobby>(download: true);
            // After a download start, the download reward popup and then the announcement have to
            // be dismissed before the lobby's buttons respond.
            Assert.True(TouchScreen.Tap("GUI-Button-Cancel-Download Reward"));
            Engine.Frames(60);
            Assert.True(TouchScreen.Tap("GUI-Button-CloseAnnouncement"));
            Assert.True(TouchScreen.Tap("GUI-Button-Challenges"));
            GameRun.RunInto<SceneChallenges>();
            Assert.True(TouchScreen.Tap("GUI-Button-BossRush"));
            GameRun.RunInto<SceneConsumables>();
            Engine.Frames(30);
            // The boss rush leaderboard's first row is filled from the downloaded content.
            Assert.Contains("GUI-Text-LeaderboardName-0 text=\"Night Owl\"", GameRun.Screen());
            // BossHeight is cleared so that a positive value after the start can only come from
            // the first boss being loaded.
            EnemyManager.Instance.BossHeight = 0;

            Assert.True(TouchScreen.Tap("GUI-Button-LeaderboardStart"));
            Assert.True(TouchScreen.Tap("GUI-Button-Consumables_0"));
            // Consumable 0 costs the whole 500 seeded gold, which leaves 0 gold and one consumable
            // in the list.
            Assert.Equal(0, SaveGameManager.Instance.SaveGame.Gold);
            Assert.Single(ConsumablesManager.Instance.List);
            Assert.True(TouchScreen.Tap("GUI-Button-Start"));
            GameRun.RunInto<SceneInGame>();
            Engine.Frames(60);

            Assert.Equal(StartModeType.BOSSRUSH, LevelManager.Instance.StartMode);
            Assert.True(EnemyManager.Instance.BossHeight > 0);
            // Starting the run spends the consumable that was taken in, so the list is empty once
            // the level is running.
            Assert.Empty(ConsumablesManager.Instance.List);
        }
    }
}
