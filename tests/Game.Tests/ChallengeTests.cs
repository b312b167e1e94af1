using System;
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
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "3"),
                ("DarkDotPlayer_DailyDungeonAttemptsLeft", "0"));
            SceneLobby lobby = GameRun.StartInto<SceneLobby>();
            GameRun.TapSceneLink(lobby, "guiButtonChallenges", "GUI-Button-Challenges");
            SceneChallenges challenges = GameRun.RunInto<SceneChallenges>();
            GameRun.TapSceneLink(challenges, "guiDailyDungeonButton", "GUI-Button-DailyDungeon");
            SceneDailyDungeon dungeon = GameRun.RunInto<SceneDailyDungeon>();

            GameRun.TapSceneLink(dungeon, "xpTab", "GUI-Button-XP");
            Engine.Frames(30);

            Assert.DoesNotContain(SceneText.Localized.DailyDungeon_XPRun.ToUpper(), GameRun.Screen());
            Assert.Equal(0, SaveGameManager.Instance.SaveGame.NumDailyDungeonAttemptsLeft);
            Assert.Equal("SceneDailyDungeon", SceneManager.Instance.SceneName);
        }
    
        [Fact]
        public void ABossRushLoadsItsFirstBossAndUsesUpTheConsumablesTakenIn()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "3"));
            ManagerSettings.World_CurrentStageType = StageTypes.None; // as a fresh start has it, no stage played yet
            GameRun.StartInto<SceneLobby>();
            // What the challenges' boss rush button does for a save loaded from the server.
            FriendsList.Instance.SortLeaderBoard();
            SceneManager.Instance.GoToScene("SceneConsumables");
            SceneConsumables consumables = GameRun.RunInto<SceneConsumables>();
            ConsumablesManager.Instance.AddItem(1);
            EnemyManager.Instance.BossHeight = 0;

            GameRun.TapSceneLink(consumables, "m_guiButtonStart", "GUI-Button-Start");
            GameRun.RunInto<SceneInGame>();
            Engine.Frames(60);

            Assert.Equal(StartModeType.BOSSRUSH, LevelManager.Instance.StartMode);
            Assert.True(EnemyManager.Instance.BossHeight > 0);
            Assert.Empty(ConsumablesManager.Instance.List);
        }
    }
}
