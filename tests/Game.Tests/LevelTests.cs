/*
 * Drives the game from a seeded save through the lobby and world map into a stage, then checks
 * what the level loaded and how it plays: spawns, the HUD's shields, drawing the flock's shape,
 * fast forward, pause, the tutorial's opening level, and what a win or a loss does to the save.
 * EnterStage seeds a fresh folder, picks a world button and returns once RunUntilLoaded sees
 * agents, so callers can read LevelManager straight away. Wins and losses are forced by publishing
 * game messages instead of playing, and fixed frame counts let the result screens settle before
 * the save is read.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Levels as SceneInGame loads them from the shipped level files.</summary>
    public class LevelTests : GameTest
    {
        /// <summary>
        /// Advances frames until the level manager holds at least one agent, up to 300 frames.
        /// Reaching the limit is not a failure here, so a level that never loads shows up later as
        /// an assertion on an empty list.
        /// </summary>
        private static void RunUntilLoaded()
        {
            for (int frame = 0; frame < 300 && LevelManager.Instance.Agents.Count == 0; frame++)
                Engine.Frame();
        }

        /// <summary>A player who has cleared two stages enters the third, Wind's boss stage.</summary>
        private static SaveGame EnterWindStage3()
        {
            return EnterStage(2, "GUI-WorldButton-Wind-3-Boss");
        }

        /// <summary>A player who has cleared so many stages enters a stage from the world map.</summary>
        private static SaveGame EnterStage(int cleared, string worldButton, bool download = false)
        {
            // Every seeded value is a string. The two tutorial flags keep the player out of the
            // intro flow, which TheTutorialsFirstLevelStartsFromTheIntrosEnd enters from a bare
            // folder, and the cleared count decides which world buttons can be played.
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", cleared.ToString()));
            // With download set, the lobby shows a download reward prompt and then an
            // announcement. The block below closes them in that order, 60 frames apart, and
            // asserts that each button was found.
            GameRun.StartInto<SceneLobby>(download);
            if (download)
            {
                // The worlds past Wind open once the game's content is downloaded.
                Assert.True(TouchScreen.Tap("GUI-Button-Cancel-Download Reward"));
                Engine.Frames(60);
                Assert.True(TouchScreen.Tap("GUI-Button-CloseAnnouncement"));
            }
            GameRun.PlayStage(worldButton);
            // PlayStage only taps the button, so the wait for agents is what makes the level's
            // lists ready for the caller.
            RunUntilLoaded();
            // Tests keep this object and read gold, orbs and cleared levels from it after the
            // level ends, so it must be the save that SaveGameManager goes on updating.
            return SaveGameManager.Instance.SaveGame;
        }

        [Fact]
        public void AShippedLevelLoadsWithItsSpawnsObstaclesAndChargers()
        {
            EnterWindStage3();

            // Assert.Single also requires that there be exactly one player and exactly one wind
            // soul, while the boss only has to be present.
            AgentStruct player = Assert.Single(LevelManager.Instance.Agents, a => a.player);
            Assert.Equal(GameObjectType.AGENT_PLAYER_WIND, player.type);
            Assert.Equal(4, player.path.Count);
            AgentStruct enemy = Assert.Single(LevelManager.Instance.Agents, a => a.type == GameObjectType.AGENT_ENEMY_WIND_SOUL);
            Assert.Contains(LevelManager.Instance.Agents, a => a.type == GameObjectType.AGENT_ENEMY_WIND_BOSS);
            Assert.Equal(2f, enemy.interval);
            Assert.Equal(new Vector3(100, 300, 0), enemy.triggerPoint);
            // Obstacle types come back as raw values and are cast to GameObjectType. The
            // comparison is ordered, so the level file's obstacle order is checked too.
            Assert.Equal(new[] { GameObjectType.OBSTACLE_TREE, GameObjectType.OBSTACLE_TORNADO, GameObjectType.OBSTACLE_BUSH },
                LevelManager.Instance.Obstacles.Select(o => (GameObjectType)o.type));
            Assert.Equal(new Vector3(50, 250, 0), LevelManager.Instance.Obstacles[0].position);
            // The inner Assert.Single requires exactly one charger and hands it on, so its
            // position count can be checked.
            Assert.Equal(2, Assert.Single(LevelManager.Instance.Chargers).pos.Count);
        }

        [Fact]
        public void ALevelStartsWithTheShieldsThatTheStarCountGives()
        {
            // Forty stars give a base of two shields, which the HUD shows as two lit icons.
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "2"),
                ("DarkDotPlayer_DarkletStarCount", "40"));
            GameRun.StartInto<SceneLobby>();
            GameRun.PlayStage("GUI-WorldButton-Wind-3-Boss");
            // Sixty frames let the HUD draw its shield icons before the screen dump is read.
            Engine.Frames(60);

            string screen = GameRun.Screen();
            // Requiring one icon name and forbidding the next makes the check fail whether too few
            // or too many shields are lit.
            Assert.Contains("guiShieldIcons-1", screen);
            Assert.DoesNotContain("guiShieldIcons-2", screen);
        }

        [Fact]
        public void ADragDrawsAShapeThatTheFlockTakes()
        {
            EnterWindStage3();
            ComponentFlockController flock = FlockManager.Instance.GetFlock().GetComponent<ComponentFlockController>();

            // A square of 400 screen pixels a side, drawn by a finger.
            TouchScreen.Drag(new[] { new Vector2(340, 800), new Vector2(740, 800), new Vector2(740, 1200), new Vector2(340, 1200), new Vector2(340, 800) });
            Engine.Frames(5);

            // Width and height are the spread of the flock's points on each axis.
            float width = flock.PointsList.Max(p => p.x) - flock.PointsList.Min(p => p.x);
            float height = flock.PointsList.Max(p => p.y) - flock.PointsList.Min(p => p.y);
            // More points than the five the drag supplied means the outline was filled in along
            // its sides, not kept only at the corners.
            Assert.True(flock.PointsList.Count > 8);
            // A 400-pixel square is expected to come out 40 to 60 units wide and high, so the
            // drawing is scaled down about tenfold on its way to the flock. Checking both axes
            // against the same range also checks that the square keeps its shape.
            Assert.InRange(width, 40f, 60f);
            Assert.InRange(height, 40f, 60f);
            // Five frames after the finger lifts, sampling must have stopped, so releasing the
            // touch is what ends the shape.
            Assert.False(DrawingManager.Instance.isSampling);
        }

        [Fact]
        public void HoldingFastForwardSpeedsTheLevelUpUntilLetGo()
        {
            EnterWindStage3();
            float start = Camera.main.transform.position.y;
            Engine.Frames(30);
            // This is the baseline: how far the camera rises in 30 frames at normal speed.
            float normal = Camera.main.transform.position.y - start;

            start = Camera.main.transform.position.y;
            // Hold keeps the button pressed for 30 frames and reports whether it was found. The
            // camera's rise over those frames is compared with the baseline.
            Assert.True(TouchScreen.Hold("GUI-Button-FastForward", 30));
            float held = Camera.main.transform.position.y - start;
            // These 30 frames after release are not measured, so any change back to normal speed
            // has finished before the second measurement.
            Engine.Frames(30);
            start = Camera.main.transform.position.y;
            Engine.Frames(30);

            // For example, with a baseline of 6 the held rise must exceed 18. The message carries
            // both values if the check fails.
            Assert.True(held > 3 * normal, held + " against " + normal);
            // After release, the rise over 30 frames must be back within 10% of the baseline.
            Assert.InRange(Camera.main.transform.position.y - start, 0.9f * normal, 1.1f * normal);
        }

        [Fact]
        public void PauseStopsTheLevelUntilResumed()
        {
            EnterWindStage3();
            ComponentFlockController flock = FlockManager.Instance.GetFlock().GetComponent<ComponentFlockController>();

            Assert.True(TouchScreen.Tap("GUI-Button-Pause"));
            // Five frames let the pause take effect before the camera and the first dot are
            // snapshotted.
            Engine.Frames(5);
            float camera = Camera.main.transform.position.y;
            Vector3 dots = flock.PointsList[0];
            Engine.Frames(60);
            // The camera may drift by half a unit, but the first dot must not move at all.
            Assert.InRange(Camera.main.transform.position.y - camera, -0.5f, 0.5f);
            Assert.Equal(dots, flock.PointsList[0]);

            Assert.True(TouchScreen.Tap("GUI-Button-Resume"));
            Engine.Frames(60);
            // After resuming, 60 frames must lift the camera by more than 10, so the level runs
            // again.
            Assert.True(Camera.main.transform.position.y - camera > 10f);
        }

        [Fact]
        public void TheTutorialsFirstLevelStartsFromTheIntrosEnd()
        {
            // A folder with nothing seeded is a new player, so the game starts at the intro
            // instead of the lobby.
            GameRun.NewFolder();
            GameRun.StartInto<SceneIntro>();

            // RunInto waits up to the limit given for the intro to hand over to SceneInGame on its
            // own, with no taps.
            GameRun.RunInto<SceneInGame>(3000);
            RunUntilLoaded();

            Assert.Equal(1, LevelManager.Instance.CurrentLevel);
            Assert.Equal(WorldElements.Tutorial, SaveGameManager.Instance.SaveGame.CurrWorld);
            // Two obstacles sets the tutorial's first level apart from the Wind level checked
            // above, which has three.
            Assert.Equal(2, LevelManager.Instance.Obstacles.Count);
        }
    
        /// <summary>Runs frames, touching the screen to move each dialogue on, until the condition holds.</summary>
        private static void PlayThroughDialoguesUntil(Func<bool> condition)
        {
            // Each pass either sends a one-point drag, the touch that moves a showing dialogue on,
            // or steps one frame. The loop gives up after 6000 passes.
            for (int frame = 0; frame < 6000 && !condition(); frame++)
            {
                if (DialogueManager.Instance.IsActive)
                    TouchScreen.Drag(new[] { new Vector2(540, 900) });
                else
                    Engine.Frame();
            }
            // The condition is checked again so a timeout fails here, with the screen dump as the
            // message showing what was on screen.
            Assert.True(condition(), GameRun.Screen());
        }

        [Fact]
        public void TheFirstTutorialLevelsHelperLeadsThroughItsDialoguesAndTheMoveHint()
        {
            GameRun.NewFolder();
            GameRun.StartInto<SceneIntro>();
            GameRun.RunInto<SceneInGame>(3000);

            // The first wait ends at the first dialogue, which must be the wind soul warning.
            PlayThroughDialoguesUntil(() => DialogueManager.Instance.IsActive);
            Assert.Contains("AMBUSHSPAWNED_text text=\"Look out! A wind soul is coming.", GameRun.Screen());

            // The second wait touches through every dialogue until none is showing and the drag
            // hint panel is up.
            PlayThroughDialoguesUntil(() => !DialogueManager.Instance.IsActive && TouchScreen.FindActive("GUI-Panel-Tut1Drag") != null);
            Assert.Contains("GUI-Text.Tut1Text text=\"" + SceneText.Localized.DrawStart_MoveHere + "\"", GameRun.Screen());
            // While the hint is showing, the camera's auto speed is zero, so the level waits for
            // the player to move.
            Assert.Equal(0f, CameraManager.Instance.AutoSpeed);

            // The dots are moved up by drawing their shape higher up the screen.
            TouchScreen.Drag(new[] { new Vector2(440, 1450), new Vector2(640, 1450), new Vector2(640, 1700), new Vector2(440, 1700), new Vector2(440, 1450) });
            // Once the move is made the hint panel must go, and with it the camera resumes its
            // auto speed of 8.
            PlayThroughDialoguesUntil(() => TouchScreen.FindActive("GUI-Panel-Tut1Drag") == null);

            Assert.Equal(8f, CameraManager.Instance.AutoSpeed);
        }

        [Fact]
        public void ALevelWonGivesItsGoldCrownsAndRewardsToTheSave()
        {
            SaveGame save = EnterWindStage3();
            // The rewards total adds every orb count to premium, so a reward of any kind raises
            // it.
            int gold = save.Gold, rewards = save.Orbs.Sum() + save.Premium;

            // Constructing a message publishes it. The 25 gold stands for gold earned in the level
            // before the win.
            new MessageGameGold(25);
            new MessageGameState(GameState.WIN);
            // Three hundred frames bring up the reward roulette, which must be closed before the
            // 600 frames that lead to the victory screen.
            Engine.Frames(300);
            Assert.True(TouchScreen.Tap("GUI-Button-RouletteClose"));
            Engine.Frames(600);

            // The cleared level moves from 2 to 3, and the 25 gold earned in the level is added to
            // the save.
            Assert.Equal(3, save.LastClearedLevel);
            Assert.Equal(gold + 25, save.Gold);
            Assert.Contains(true, save.GetAchievementCrowns(3));
            Assert.True(save.Orbs.Sum() + save.Premium > rewards);
            Assert.NotNull(TouchScreen.FindActive("GUI-Button-VictoryContinue"));
        }

        [Fact]
        public void WinningTheMapsLastStageReachesTheEndingWhichPagesThroughToTheLobby()
        {
            // Five stages cleared and the downloaded content open the Lightning world's sixth
            // stage, its boss stage.
            SaveGame save = EnterStage(5, "GUI-WorldButton-Lightning-6-Boss", download: true);
            Assert.Contains(LevelManager.Instance.Agents, a => a.type == GameObjectType.AGENT_ENEMY_LIGHTNING_BOSS);

            new MessageGameState(GameState.WIN);
            Engine.Frames(300);
            Assert.True(TouchScreen.Tap("GUI-Button-RouletteClose"));
            Engine.Frames(600);
            Assert.True(TouchScreen.Tap("GUI-Button-VictoryContinue"));

            // The ending scene follows the victory screen's continue button, and by then the save
            // already records stage 6 as cleared.
            GameRun.RunInto<SceneEnding>();
            Assert.Equal(6, save.LastClearedLevel);

            // No touches are made here, so the ending must reach the lobby on its own within the
            // limit given.
            GameRun.RunInto<SceneLobby>(6000);
        }

        [Fact]
        public void ALevelLostGivesNothing()
        {
            SaveGame save = EnterWindStage3();
            int gold = save.Gold, rewards = save.Orbs.Sum() + save.Premium;

            new MessageGameGold(25);
            // The flock dying ends the level as lost, and the 25 gold published before it must not
            // be kept.
            new MessageFlockDead();
            Engine.Frames(300);

            // The cleared level stays at 2, no stage 3 crown is set, and no reward or victory
            // screen appears.
            Assert.Equal(2, save.LastClearedLevel);
            Assert.Equal(gold, save.Gold);
            Assert.DoesNotContain(true, save.GetAchievementCrowns(3));
            Assert.Equal(rewards, save.Orbs.Sum() + save.Premium);
            Assert.Null(TouchScreen.FindActive("GUI-Button-VictoryContinue"));
        }
    }
}
