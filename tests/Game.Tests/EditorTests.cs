/*
 * Tests the level editor's save and reload of obstacles and enemy spawns on tutorial level 1. It
 * also tests that a memory opens only when the save has unlocked it. Because the editor overwrites
 * level XML files in the project's asset folder, Dispose copies the shipped files back and leaves
 * edit mode before the base cleanup, so later tests load the original levels.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The level editor and the memories.</summary>
    public class EditorTests : GameTest
    {
        public override void Dispose()
        {
            // The editor writes the level files of the program's asset folder: the shipped ones go back.
            string levels = System.IO.Path.Combine(Application.streamingAssetsPath, "AssetBundles", "leveldata-global");
            // Every XML file under the streaming assets' leveldata-global folder overwrites its
            // copy in AssetBundleAssets/LevelData, and the true argument allows the overwrite.
            foreach (string file in System.IO.Directory.GetFiles(levels, "*.xml"))
                System.IO.File.Copy(file, System.IO.Path.Combine(Application.dataPath, "AssetBundleAssets", "LevelData", System.IO.Path.GetFileName(file)), true);
            // Edit mode is reset so that a later test does not enter a level in obstacle mode.
            LevelManager.Instance.Mode = EditMode.NONE;
            base.Dispose();
        }

        [Fact]
        public void ALevelSavedByTheEditorLoadsBackWithTheSameSpawnsAndObstacles()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "2"));
            GameRun.StartInto<SceneLobby>();
            // The save and the world settings both point at the Tutorial world, and level 1 in
            // DRAW start mode with obstacle editing is set before the scene is loaded.
            SaveGameManager.Instance.SaveGame.CurrWorld = WorldElements.Tutorial;
            ManagerSettings.World_CurrentElement = WorldElements.Tutorial;
            LevelManager.Instance.CurrentLevel = 1;
            LevelManager.Instance.StartMode = StartModeType.DRAW;
            LevelManager.Instance.Mode = EditMode.OBSTACLE_MODE;
            SceneManager.Instance.GoToScene("SceneInGame");
            GameRun.RunInto<SceneInGame>();
            Engine.Frames(60);
            // Tutorial level 1 ships with two obstacles, which are the two bushes expected after
            // the reload.
            Assert.Equal(2, LevelManager.Instance.Obstacles.Count);

            LevelEditManager.Instance.AddObstacle(new Vector3(30, 800, 0));
            LevelEditManager.Instance.SaveObstaclesAndChargers();
            // Every enemy spawn gets interval 5 and strength 7. The reload must then bring back
            // these values and not the shipped ones.
            var spawns = LevelManager.Instance.Agents.Where(a => !a.player).Select(a => { a.interval = 5f; a.strength = 7; return a; }).ToList();
            LevelManager.Instance.SaveFlock(spawns);
            LevelEditManager.Instance.ReloadObstacles();
            LevelManager.Instance.LoadFlock(1);

            Assert.Equal(new[] { GameObjectType.OBSTACLE_BUSH, GameObjectType.OBSTACLE_BUSH, GameObjectType.OBSTACLE_ROCK },
                LevelManager.Instance.Obstacles.Select(o => (GameObjectType)o.type).OrderBy(t => t));
            // The added obstacle keeps its position of x 30 and y 800 through the save and reload.
            Assert.Contains(LevelManager.Instance.Obstacles, o => o.position.x == 30 && o.position.y == 800);
            AgentStruct enemy = Assert.Single(LevelManager.Instance.Agents, a => !a.player);
            Assert.Equal(GameObjectType.AGENT_ENEMY_WIND_SOUL, enemy.type);
            Assert.Equal(5f, enemy.interval);
            Assert.Equal(7, enemy.strength);
            // The trigger point is not edited, so it is the shipped value read back.
            Assert.Equal(new Vector3(100, 0, 0), enemy.triggerPoint);
        }
    
        [Fact]
        public void AMemoryOpensOnlyOnceTheSaveHasUnlockedIt()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"));
            GameRun.StartInto<SceneLobby>();
            SaveGameManager.Instance.SaveGame.UnlockMemory(WorldElements.Wind, 1);
            Assert.True(TouchScreen.Tap("GUI-Button-Memories"));
            GameRun.RunInto<SceneMemories>();

            // Ice has no unlocked memory, so tapping it opens nothing, not even the download
            // offer.
            Assert.True(TouchScreen.Tap("GUI-Button-Memory-Ice"));
            Engine.Frames(30);
            Assert.Null(TouchScreen.FindActive("GUI-Button-Confirm-DownloadRewards"));

            // An unlocked memory of a save kept on this phone only asks for the game's download.
            Assert.True(TouchScreen.Tap("GUI-Button-Memory-Wind"));
            Engine.Frames(30);
            Assert.NotNull(TouchScreen.FindActive("GUI-Button-Confirm-DownloadRewards"));
        }
    }
}
