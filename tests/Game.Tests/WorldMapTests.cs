/*
 * Each test starts from one state built in the constructor. A save has both tutorials done, a
 * cleared-at value of 2 and a crown value of 7 for stage 1, the content is downloaded, and the
 * lobby's story button opens the world map. The tests then tap stage buttons named by world, stage
 * number and type, and they check the chosen level, the loaded scene and save values.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The world map's stages, open and locked, for a player who has cleared two, the first with
    /// all its crowns, and has downloaded the content.
    /// </summary>
    public class WorldMapTests : GameTest
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so this setup runs again before each one in a
        /// fresh folder.
        /// </summary>
        public WorldMapTests()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "2"),
                ("DarkDotPlayer_AchievementCrown_1", "7"));
            GameRun.StartInto<SceneLobby>(download: true);
            Assert.True(TouchScreen.Tap("GUI-Button-Story"));
            GameRun.RunInto<SceneWorldMap>();
        }

        [Fact]
        public void AStagePastTheSavedProgressIsLockedAndCantBeEntered()
        {
            // Set to 0 first, so the check below shows that tapping the locked stage left it
            // unchanged.
            LevelManager.Instance.CurrentLevel = 0;

            // Stage 4 is two past the saved value of 2.
            TouchScreen.Tap("GUI-WorldButton-Lightning-4-Small");
            Engine.Frames(10);

            Assert.Null(TouchScreen.FindActive("GUI-Container-StageRewards"));
            Assert.Equal(0, LevelManager.Instance.CurrentLevel);
        }

        [Fact]
        public void AutoOnAClearedStageSpinsTheRouletteAndItsRewardLandsInTheSave()
        {
            SaveGame save = SaveGameManager.Instance.SaveGame;
            // Adds every reward currency and the inventory count into one number, so the later
            // check passes whichever reward the roulette lands on.
            int energy = save.EnergyLeft, rewards = save.Gold + save.Premium + save.Orbs.Sum() + save.NumCollectedCommonMorph + PlayerInventoryManager.Instance.Count;

            Assert.True(TouchScreen.Tap("GUI-WorldButton-Wind-1-Small"));
            Assert.True(TouchScreen.Tap("GUI-Button-Auto"));
            Engine.Frames(300);
            Assert.NotNull(TouchScreen.FindActive("GUI-Container-Roulette"));
            Assert.True(TouchScreen.Tap("GUI-Button-RouletteClose"));
            Engine.Frames(60);

            // Auto on a cleared stage costs 3 energy.
            Assert.Equal(energy - 3, save.EnergyLeft);
            Assert.True(save.Gold + save.Premium + save.Orbs.Sum() + save.NumCollectedCommonMorph + PlayerInventoryManager.Instance.Count > rewards);
            // Closing the roulette leaves the game on the world map rather than loading a level.
            Assert.Equal("SceneWorldMap", SceneManager.Instance.SceneName);
        }

        [Fact]
        public void EnteringAnOpenStageSetsTheLevelAndLoadsSceneInGame()
        {
            // Stage 3 opens while stage 4 stays locked, so a saved value of 2 unlocks exactly one
            // stage beyond it.
            Assert.True(TouchScreen.Tap("GUI-WorldButton-Wind-3-Boss"));
            Assert.NotNull(TouchScreen.FindActive("GUI-Container-StageRewards"));
            Assert.True(TouchScreen.Tap("GUI-Button-RewardsPlay"));
            Assert.True(TouchScreen.Tap("GUI-Button-IntelConfirm"));
            GameRun.RunInto<SceneInGame>();

            Assert.Equal(3, LevelManager.Instance.CurrentLevel);
            Assert.Equal(WorldElements.Wind, SaveGameManager.Instance.SaveGame.CurrWorld);
            // The stage type comes from the Boss suffix of the tapped button.
            Assert.Equal(StageTypes.Boss, ManagerSettings.World_CurrentStageType);
        }
    }
}
