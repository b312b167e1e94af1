/*
 * Drives the lobby, shop, energy and defeat screens by tapping their buttons and checks what each
 * rewarded ad adds to the save. It also checks how the Google Play Games sign-in carries over
 * between launches. Each test starts from a fresh prefs folder that the GameRun helper seeds, then
 * advances the engine frame by frame so that ad flows and animations can finish before the asserts
 * read the results.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rewarded ads and Google Play Games, through their stand-ins.</summary>
    public class AdsAndGooglePlayTests : GameTest
    {
        [Fact]
        public void EachWatchedAdGivesItsReward()
        {
            // The prefs skip both tutorials, clear the first stages, give 200 gold and leave the
            // daily morph unset. This is enough for the lucky wheel, the shop and the Wind 3 boss
            // to be reachable.
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_LevelClearedAt_", "3"),
                ("DarkDotPlayer_CurrentGold_", "200"), ("DarkDotPlayer_CommonDailyMorph", "0"));
            GameRun.StartInto<SceneLobby>();
            SaveGame save = SaveGameManager.Instance.SaveGame;

            // The free roll comes first. Its reward popup has to be dismissed before the ad-paid
            // roll button can be tapped, and the 600 frames give the wheel time to stop spinning.
            Assert.True(TouchScreen.Tap("GUI-Button-LuckyWheel"));
            Assert.True(TouchScreen.Tap("GUI-Button-LuckyWheelRoll"));
            Engine.Frames(600);
            Assert.True(TouchScreen.Tap("GUI-Button-Cancel-Lucky Wheel Reward"));
            Assert.True(TouchScreen.Tap("GUI-Button-AdsLuckyWheelRoll"));
            Engine.Frames(600);
            // One free roll plus one ad roll means exactly two of the wheel's 16 slots are marked
            // as obtained.
            Assert.Equal(1, save.LuckyWheelNumAdsRollsTaken);
            Assert.Equal(2, Enumerable.Range(0, 16).Count(save.IsLuckyWheelRewardObtained));
            Assert.True(TouchScreen.Tap("GUI-Button-Cancel-Lucky Wheel Reward"));
            Assert.True(TouchScreen.Tap("GUI-Button-Back"));

            Assert.True(TouchScreen.Tap("GUI-Button-Shop"));
            GameRun.RunInto<SceneShop>();
            // The inventory size is read before drawing. The single draw and the ad draw each add
            // one darklet, so the count grows by two.
            int darklets = PlayerInventoryManager.Instance.Count;
            Assert.True(TouchScreen.Tap("GUI-Button-Single"));
            Engine.Frames(300);
            Assert.True(TouchScreen.Tap("GUI-Button-Ads"));
            Engine.Frames(300);
            Assert.Equal(darklets + 2, PlayerInventoryManager.Instance.Count);
            Assert.True(TouchScreen.Tap("GUI-Button-CloseProfile"));

            // The currencies are read once here so that each later ad's reward can be checked as a
            // difference from these values.
            int premium = save.Premium, gold = save.Gold, energy = save.EnergyLeft;
            Assert.True(TouchScreen.Tap("GUI-Button-Premium"));
            Assert.True(TouchScreen.Tap("GUI-Button-RedeemPremium"));
            Engine.Frame();
            Assert.Equal(premium + 5, save.Premium);
            // The premium ad can be redeemed only once, so its button is no longer active after
            // the first use.
            Assert.Null(TouchScreen.FindActive("GUI-Button-RedeemPremium"));
            Assert.True(TouchScreen.Tap("GUI-Button-Gold"));
            int ads = 0;
            // Taps are repeated until the button stops being found. This counts how many gold ads
            // are on offer, and the count should be 5. At 300 gold each, that adds 1500 gold.
            while (TouchScreen.Tap("GUI-Button-RedeemNonPremium-ELEMATERIA"))
            {
                ads++;
                Engine.Frame();
            }
            Assert.Equal(5, ads);
            Assert.Equal(gold + 5 * 300, save.Gold);
            Assert.True(TouchScreen.Tap("GUI-Button-Back"));
            Assert.True(TouchScreen.Tap("GUI-Button-Energy"));
            Assert.True(TouchScreen.Tap("GUI-Button-AdsEnergyRegen"));
            Engine.Frame();
            Assert.Equal(energy + 24, save.EnergyLeft);
            // After the energy ad, the buy-energy popup's cancel button is gone, which shows the
            // popup closed.
            Assert.Null(TouchScreen.FindActive("GUI-Button-BuyEnergyCancel"));

            Assert.True(TouchScreen.Tap("GUI-Button-Back"));
            GameRun.RunInto<SceneLobby>();
            GameRun.PlayStage("GUI-WorldButton-Wind-3-Boss");
            Engine.Frames(60);
            // The message is only constructed, never kept. The defeat screen that appears 300
            // frames later shows that creating it ends the level.
            new MessageFlockDead();
            Engine.Frames(300);
            // Only the continue tap is captured, so the "Unity Ads:" line must come from the ad
            // that the continue button shows.
            string log = GameRun.Output(() =>
            {
                Assert.True(TouchScreen.Tap("GUI-Button-DefeatContinue"));
                Engine.Frames(120);
            });
            Assert.Contains("Unity Ads:", log);
            Assert.Null(TouchScreen.FindActive("GUI-Container-Defeat"));
            // The defeat container closes and the pause button is active again, which shows that
            // play resumed after the ad.
            Assert.NotNull(TouchScreen.FindActive("GUI-Button-Pause"));
        }

        [Fact]
        public void GooglePlaySignsInAtLaunchAndStaysSignedOutOnceSignedOut()
        {
            // A fresh launch signs in by itself, so the settings button's label reads LOG OUT.
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"));
            GameRun.StartInto<SceneLobby>();
            Assert.True(TouchScreen.Tap("GUI-Button-Settings"));
            Assert.Contains("GUI-Text-GPGSLog text=\"LOG OUT\"", GameRun.Screen());
            Assert.True(TouchScreen.Tap("GUI-Button-GPGSLog"));
            Engine.Frame();
            Assert.Contains("GUI-Text-GPGSLog text=\"LOG IN\"", GameRun.Screen());

            // On the second launch on the same folder, the player stays signed out, because the
            // sign-out from the first launch is remembered.
            GameRun.StartInto<SceneLobby>();
            Assert.False(AchievementsManager.Instance.IsLoggedInGooglePlay());
            Assert.True(TouchScreen.Tap("GUI-Button-Settings"));
            Assert.True(TouchScreen.Tap("GUI-Button-GPGSLog"));
            // Two frames are enough for the sign-in to finish and for the label to switch back to
            // LOG OUT.
            Engine.Frames(2);
            Assert.Contains("GUI-Text-GPGSLog text=\"LOG OUT\"", GameRun.Screen());

            string log = GameRun.Output(() =>
            {
                Assert.True(TouchScreen.Tap("GUI-Button-Settings"));
                Assert.True(TouchScreen.Tap("GUI-Button-GPGS"));
                Engine.Frames(30);
                Assert.True(TouchScreen.Tap("GUI-Button-GPGS-Achievements"));
                Engine.Frames(30);
                Assert.True(TouchScreen.Tap("GUI-Button-GPGS"));
                Engine.Frames(30);
                Assert.True(TouchScreen.Tap("GUI-Button-GPGS-Leaderboards"));
            });
            Assert.Contains("Google Play Games: achievements shown", log);
            Assert.Contains("Google Play Games: leaderboards shown", log);
        }
    }
}
