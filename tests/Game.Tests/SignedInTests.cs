/*
 * Plays Facebook sign-ins against a server whose user table is seeded per test, then checks
 * identity, gold, inbox and leaderboard state. Each test builds a fresh run folder and appends one
 * user record to a copy of the shipped user table. It then signs in through the lobby.
 * NewFolderWithServerRecord sets m_folder, which a later step in the same test reads to delete the
 * local prefs file, so it must run first. SignIn can be called twice in one folder, which is how
 * the tests check that a value persists across runs.
 */
using System;
using System.IO;
using Amazon;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A player signed in through Facebook, whose save and inbox the game's server keeps.</summary>
    public class SignedInTests : GameTest
    {
        /// <summary>
        /// Run folder of the current test; only NewFolderWithServerRecord sets it, and it stays
        /// null in tests that create their own folder.
        /// </summary>
        private string m_folder;

        /// <summary>
        /// A new run folder whose server holds a record of the sign-in stand-in's player: the
        /// tutorials done, 500 gold, and these values of its save.
        /// </summary>
        private void NewFolderWithServerRecord(string save = "")
        {
            m_folder = GameRun.NewFolder();
            // The server reads users from this per-run copy, so the shipped table under
            // ServerStandIn.DataFolder is only read, never written.
            string table = Path.Combine(m_folder, "Server", "DynamoDB", "DarkDot_Users.json");
            Directory.CreateDirectory(Path.GetDirectoryName(table));
            string shipped = File.ReadAllText(Path.Combine(ServerStandIn.DataFolder, "DynamoDB", "DarkDot_Users.json"));
            // Cuts the shipped JSON array just before its last closing bracket, trims trailing
            // whitespace and appends one object plus a new closing bracket. The save argument is
            // pasted inside that object after the gold field, so it must begin with a comma; for
            // example ", \"Score\": \"15000\"" adds a Score field.
            File.WriteAllText(table, shipped.Substring(0, shipped.LastIndexOf(']')).TrimEnd() + ",\n  {\"SocialID\": \"Facebook-1001\", \"Name\": \"Robin Vale\", "
                + "\"Save.DarkDotPlayer_TutorialCompleted\": \"1\", \"Save.DarkDotPlayer_DotTutorialCleared\": \"1\", \"Save.DarkDotPlayer_CurrentGold_\": \"500\"" + save + "}\n]\n");
        }

        /// <summary>
        /// Signs in by the Facebook button and dismisses the download prompt. The tap's result is
        /// ignored, so this works whether or not the prompt is shown. It then runs 60 frames before
        /// returning the lobby.
        /// </summary>
        private static SceneLobby SignIn()
        {
            SceneLobby lobby = GameRun.StartInto<SceneLobby>(login: "GUI-Button-Facebook");
            TouchScreen.Tap("GUI-Button-AnnouncementButtons-DownloadPrompt-Skip");
            Engine.Frames(60);
            return lobby;
        }

        [Fact]
        public void ASignInReachesTheLobbyAsThePlayerOfTheServersRecord()
        {
            NewFolderWithServerRecord();

            SignIn();

            Assert.False(UserDataManager.Instance.IsGuest());
            Assert.Equal("Robin Vale", UserDataManager.Instance.GetDisplayName());
            Assert.Equal("Facebook-1001", UserDataManager.Instance.GetUserSocialID());
            // The 500 shown is the gold written into the seeded record.
            Assert.Contains("guiTextGold text=\"500\"", GameRun.Screen());
        }

        [Fact]
        public void GoldSpentInOneRunIsThereInTheNextOnceTheLocalSaveIsGone()
        {
            NewFolderWithServerRecord(", \"Save.DarkDotPlayer_CommonDailyMorph\": \"0\"");
            SignIn();
            Assert.True(TouchScreen.Tap("GUI-Button-Shop"));
            GameRun.RunInto<SceneShop>();
            Assert.True(TouchScreen.Tap("GUI-Button-Single"));
            Engine.Frames(120);
            // Gold falls from the seeded 500 to 300, so the single purchase cost 200.
            Assert.Equal(300, SaveGameManager.Instance.SaveGame.Gold);

            // Removing both the prefs file and the in-memory prefs leaves the next run no local
            // gold, so 300 can only come from what the first run wrote to the server.
            File.Delete(Path.Combine(m_folder, "PlayerPrefs.txt"));
            PlayerPrefs.DeleteAll();
            SignIn();

            Assert.Equal(300, SaveGameManager.Instance.SaveGame.Gold);
        }

        [Fact]
        public void AGiftInTheInboxIsClaimedAndLeavesTheServer()
        {
            NewFolderWithServerRecord();
            SignIn();
            // The seeded record adds no message, so this single message, from Facebook-1002 as the
            // accept button's name shows, comes from the shipped server data.
            Assert.Single(UserDataManager.Instance.GetMessagesList());

            Assert.True(TouchScreen.Tap("GUI-Button-Mail"));
            Assert.True(TouchScreen.Tap("GUI-Button-Gifts"));
            Assert.True(TouchScreen.Tap("GUI-Button-AcceptGift-Facebook-1002"));
            Engine.Frames(30);

            // Gold goes from 500 to 600, so the claimed gift was worth 100.
            Assert.Equal(600, SaveGameManager.Instance.SaveGame.Gold);
            // Refetching before reading the list makes the empty check reflect the server after
            // the claim.
            UserDataManager.Instance.GetMessages();
            Assert.Empty(UserDataManager.Instance.GetMessagesList());
        }

        [Fact]
        public void TheFriendsBoardListsThePlayerByTheServersScoreWhichIsThePlayersBest()
        {
            NewFolderWithServerRecord(", \"Score\": \"15000\"");
            // The boss rush opens for the content that the first launch downloads.
            GameRun.StartInto<SceneLobby>(download: true, login: "GUI-Button-Facebook");
            Engine.Frames(60);
            // Neither dismissal is asserted, so the test goes on whether or not these prompts
            // appear.
            TouchScreen.Tap("GUI-Button-Cancel-Download Reward");
            Engine.Frames(60);
            TouchScreen.Tap("GUI-Button-CloseAnnouncement");
            Assert.True(TouchScreen.Tap("GUI-Button-Challenges"));
            GameRun.RunInto<SceneChallenges>();
            Assert.True(TouchScreen.Tap("GUI-Button-BossRush"));
            GameRun.RunInto<SceneConsumables>();
            Engine.Frames(30);
            Assert.True(TouchScreen.Tap("GUI-Button-Friends"));
            Engine.Frames(30);
            string board = GameRun.Screen();

            // The boss rush best of 15000 was present only in the seeded record's Score, so the
            // local save took it from the server.
            Assert.Equal(15000UL, SaveGameManager.Instance.SaveGame.BossRushHighScore);
            // The player sits in row 1 between two shipped users, one ranked above and one below
            // 15000.
            Assert.Contains("GUI-Text-LeaderboardName-0 text=\"Sam Ore\"", board);
            Assert.Contains("GUI-Text-LeaderboardName-1 text=\"Robin Vale\"", board);
            Assert.Contains("GUI-Text-LeaderboardScore-1 text=\"15000\"", board);
            Assert.Contains("GUI-Text-LeaderboardName-2 text=\"Kit Lark\"", board);
        }

        [Fact]
        public void AFailedSignInShowsOneErrorAndItsCloseGoesBackToTheChoice()
        {
            // Builds its own folder, so m_folder is unused here; the Facebook player file holding
            // an empty object is the only setup before boot.
            string folder = GameRun.NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "Facebook"));
            File.WriteAllText(Path.Combine(folder, "Facebook", "player.json"), "{}");
            GameRun.Boot();
            // Runs at most 1200 frames until the Facebook button can be tapped, tapping the
            // download rewards cancel button each frame as well; if the button never appears the
            // loop just ends and the checks below fail.
            for (int frame = 0; frame < 1200 && !TouchScreen.Tap("GUI-Button-Facebook"); frame++)
            {
                Engine.Frame();
                TouchScreen.Tap("GUI-Button-Cancel-DownloadRewards");
            }
            Engine.Frames(120);

            // Exactly one error confirm button may exist among all objects, so a repeated error
            // dialog fails the test.
            Assert.Single(Engine.AllObjects(), o => o.name == "GUI-Button-Cancel-LoginErrorConfirm");
            Assert.True(TouchScreen.Tap("GUI-Button-Cancel-LoginErrorConfirm"));
            Engine.Frames(30);
            Assert.NotNull(TouchScreen.FindActive("GUI-Button-Facebook"));
            // After the error is closed, the sign-in choice is shown again and the player is still
            // a guest.
            Assert.True(UserDataManager.Instance.IsGuest());
        }
    }
}
