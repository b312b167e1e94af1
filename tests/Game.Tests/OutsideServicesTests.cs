/*
 * Runs in the lobby and checks the game's outside services through their managers. The server
 * manager must have parsed its announcements, client info and time. Cash packs bought through the
 * store must leave the save unchanged. The audio manager must play a clip on the layer named and
 * on no other.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's server, billing and sound, as the running game reaches them.</summary>
    public class OutsideServicesTests : InLobby
    {
        [Fact]
        public void TheServersAnnouncementsClientInfoAndTimeAreParsed()
        {
            AWSAppDataManager server = AWSAppDataManager.Instance;

            // Assert.Single also requires that the welcome be the only announcement.
            AWSAppDataManager.Announcements welcome = Assert.Single(server.GetAnnouncements());
            Assert.Equal("Welcome", welcome.ID);
            Assert.Equal("Welcome to the darkness!", welcome.Content);
            Assert.Equal("1.0.0", server.MinRequiredAppVersion);
            Assert.Equal("bossrush_leaderboard", server.GetBossrushLeaderboard_Tablename());
            Assert.Equal("1", server.GetBundle("gacha/7.unity3d").version);
            // The server's time must be within one minute of the local clock, either ahead or
            // behind.
            Assert.InRange((server.ServerTime() - DateTime.Now).TotalMinutes, -1, 1);
        }

        [Fact]
        public void ACashPackBoughtThroughTheStoreStaysUnpaidAndGrantsNothing()
        {
            SaveGame save = SaveGameManager.Instance.SaveGame;
            int premium = save.Premium;

            IAPStore.Instance.BuyProduct_Aether(0);
            IAPStore.Instance.BuyKingBundle();
            // Five frames give any purchase result a chance to reach the save before it is read.
            Engine.Frames(5);

            Assert.Equal(premium, save.Premium);
            Assert.False(save.IsKingBundleRedeemed);
        }

        [Fact]
        public void ASoundPlaysOnTheLayerAsked()
        {
            // The clip is fetched first so the layers' last played clips can be compared with it
            // by reference.
            Assert.True(AudioManager.Instance.GetClip((int)SoundNames.SFX_UI_SELECT, out AudioClip clip));

            // The layer's name comes from SoundLibrary, and the checks below look the layers up by
            // the plain names SFX and BGM.
            AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_SELECT, SoundLibrary.GetSoundLayerString(SoundLayers.SFX));

            Assert.True(AudioManager.Instance.GetLayer("SFX", out AudioLayer sfx));
            Assert.True(AudioManager.Instance.GetLayer("BGM", out AudioLayer bgm));
            Assert.Same(clip, sfx.GetComponent<AudioSource>().lastPlayed);
            // The BGM layer must not have played the clip, so the sound went only to the layer
            // asked.
            Assert.NotSame(clip, bgm.GetComponent<AudioSource>().lastPlayed);
        }
    }
}
