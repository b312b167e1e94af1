using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Levels as SceneInGame loads them from the shipped level files.</summary>
    public class LevelTests : IDisposable
    {
        public void Dispose()
        {
            Engine.Reset();
            Messenger.CleanUp();
        }

        private static void RunUntilLoaded()
        {
            for (int frame = 0; frame < 300 && LevelManager.Instance.Agents.Count == 0; frame++)
                Engine.Frame();
        }

        [Fact]
        public void AShippedLevelLoadsWithItsSpawnsObstaclesAndChargers()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_LevelClearedAt_", "2"));
            SceneLobby lobby = GameRun.StartInto<SceneLobby>();
            GameRun.TapSceneLink(lobby, "guiButtonStoryMode", "GUI-Button-Story");
            GameRun.RunInto<SceneWorldMap>();
            TouchScreen.Tap("GUI-WorldButton-Wind-3-Boss");
            TouchScreen.Tap("GUI-Button-RewardsPlay");
            TouchScreen.Tap("GUI-Button-IntelConfirm");
            GameRun.RunInto<SceneInGame>();
            RunUntilLoaded();

            AgentStruct player = Assert.Single(LevelManager.Instance.Agents, a => a.player);
            Assert.Equal(GameObjectType.AGENT_PLAYER_WIND, player.type);
            Assert.Equal(4, player.path.Count);
            AgentStruct enemy = Assert.Single(LevelManager.Instance.Agents, a => !a.player);
            Assert.Equal(GameObjectType.AGENT_ENEMY_WIND_SOUL, enemy.type);
            Assert.Equal(2f, enemy.interval);
            Assert.Equal(new Vector3(100, 300, 0), enemy.triggerPoint);
            Assert.Equal(new[] { GameObjectType.OBSTACLE_TREE, GameObjectType.OBSTACLE_TORNADO, GameObjectType.OBSTACLE_BUSH },
                LevelManager.Instance.Obstacles.Select(o => (GameObjectType)o.type));
            Assert.Equal(new Vector3(50, 250, 0), LevelManager.Instance.Obstacles[0].position);
            Assert.Equal(2, Assert.Single(LevelManager.Instance.Chargers).pos.Count);
        }

        [Fact]
        public void TheTutorialsFirstLevelStartsFromTheIntrosEnd()
        {
            GameRun.NewFolder();
            GameRun.StartInto<SceneIntro>();

            GameRun.RunInto<SceneInGame>(3000);
            RunUntilLoaded();

            Assert.Equal(1, LevelManager.Instance.CurrentLevel);
            Assert.Equal(WorldElements.Tutorial, SaveGameManager.Instance.SaveGame.CurrWorld);
            Assert.Equal(2, LevelManager.Instance.Obstacles.Count);
        }
    }
}
