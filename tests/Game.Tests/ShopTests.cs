/*
 * Drives the shop from a seeded lobby: single and bulk summons paid in gold, an uncommon summon
 * paid in fire orbs, a summon refused for lack of gold, and a cash pack that leaves premium
 * untouched. OpenShop seeds the gold and sets the free daily morph to zero so a summon is charged.
 * Each test then taps the shop's buttons and runs frames for the reveal. The inventory count taken
 * before a summon is compared afterwards, and several tests go back to the lobby to show that the
 * shop can still be left.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The shop: summoning darklets with the game's currency, and the cash packs.</summary>
    public class ShopTests : GameTest
    {
        /// <summary>A player with that much gold and no free morph left opens the shop.</summary>
        private static SceneShop OpenShop(int gold)
        {
            // The daily morph setting of zero means no free summon is left, so the single summon
            // below is charged in gold.
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_CurrentGold_", gold.ToString()),
                ("DarkDotPlayer_CommonDailyMorph", "0"));
            GameRun.StartInto<SceneLobby>();
            Assert.True(TouchScreen.Tap("GUI-Button-Shop"));
            return GameRun.RunInto<SceneShop>();
        }

        [Fact]
        public void ASummonPaidWithGoldAddsOneDarkletAndTakesItsCost()
        {
            OpenShop(500);
            int darklets = PlayerInventoryManager.Instance.Count;

            Assert.True(TouchScreen.Tap("GUI-Button-Single"));
            Engine.Frames(300);

            Assert.Equal(darklets + 1, PlayerInventoryManager.Instance.Count);
            // The single summon costs 200 gold, taking 500 down to 300.
            Assert.Equal(300, SaveGameManager.Instance.SaveGame.Gold);
            // The reveal ends in the new darklet's card, which closes; Back then leaves the shop.
            Assert.Contains("GUI-Text-DarkletName text=\"" + PlayerSettings.mPurchasedNewDarklets[0].Name.ToUpper() + "\"", GameRun.Screen());
            Assert.True(TouchScreen.Tap("GUI-Button-CloseProfile"));
            Engine.Frames(60);
            Assert.Null(TouchScreen.FindActive("GUI-Panel-CardBlackout"));
            Assert.True(TouchScreen.Tap("GUI-Button-Back"));
            GameRun.RunInto<SceneLobby>();
        }

        [Fact]
        public void ABulkSummonRevealsEachDarkletInTurn()
        {
            OpenShop(2000);
            int darklets = PlayerInventoryManager.Instance.Count;

            Assert.True(TouchScreen.Tap("GUI-Button-Bulk"));
            // The portraits are revealed in turn; a kind new to the inventory, and the bonus, stop
            // at their card until it is closed.
            int cards = 0;
            // The loop ends only after 600 frames pass with no card to close. Each closed card
            // resets the count, so a long reveal is never cut short.
            for (int idle = 0; idle < 600; idle++)
            {
                Engine.Frame();
                if (TouchScreen.Tap("GUI-Button-CloseProfile"))
                {
                    cards++;
                    idle = 0;
                }
            }

            int bought = PlayerSettings.mPurchasedNewDarklets.Count;
            // Every darklet the purchase added must have been revealed.
            Assert.Equal(bought, UnityEngine.Object.FindObjectOfType<ShopPurchaseAnimation>().RevealedDarkletCount);
            Assert.Equal(darklets + bought, PlayerInventoryManager.Instance.Count);
            // At least one card, and no more than one per darklet, must stop the reveal, since
            // only new kinds and the bonus wait at their card.
            Assert.InRange(cards, 1, bought);
            Assert.True(TouchScreen.Tap("GUI-Button-Back"));
            GameRun.RunInto<SceneLobby>();
        }

        [Fact]
        public void AnUncommonSummonPaidWithFireOrbsAddsAFireDarkletAndTakesItsCost()
        {
            // This player has 100 fire orbs and no seeded gold.
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_DotTutorialCleared", "1"), ("DarkDotPlayer_CurrentOrb_FIRE", "100"));
            GameRun.StartInto<SceneLobby>();
            Assert.True(TouchScreen.Tap("GUI-Button-Shop"));
            GameRun.RunInto<SceneShop>();
            var before = PlayerInventoryManager.Instance.List.ToList();

            Assert.True(TouchScreen.Tap("GUI-Button-Uncommon"));
            Assert.True(TouchScreen.Tap("GUI-Button-Fire"));
            Assert.True(TouchScreen.Tap("GUI-Button-Single"));
            Engine.Frames(300);

            // Removing the darklets held before leaves exactly the one that was drawn.
            DarkletInstance drawn = Assert.Single(PlayerInventoryManager.Instance.List.Except(before));
            Assert.Equal(Darklet_Data.Elements.Fire, drawn.FirstElement);
            // The uncommon fire summon costs 80 orbs, taking 100 down to 20.
            Assert.Equal(20, SaveGameManager.Instance.SaveGame.Orbs[(int)ItemSettings.ElementOrbs.FIRE]);
            Assert.NotNull(TouchScreen.FindActive("GUI-Button-CloseProfile"));
        }

        [Fact]
        public void ASummonWithTooLittleGoldAddsNoneAndSaysSo()
        {
            // 150 gold is short of the 200 a single summon costs.
            OpenShop(150);
            int darklets = PlayerInventoryManager.Instance.Count;

            Assert.True(TouchScreen.Tap("GUI-Button-Single"));
            Engine.Frames(60);

            Assert.Equal(darklets, PlayerInventoryManager.Instance.Count);
            // Nothing is charged, and the insufficient currency dialog is showing.
            Assert.Equal(150, SaveGameManager.Instance.SaveGame.Gold);
            Assert.NotNull(TouchScreen.FindActive("GUI-Button-Cancel-Insufficient Currency"));
            Assert.Contains("text=\"Not enough " + SceneText.Localized.General_Elemateria + ".\"", GameRun.Screen());
            Assert.True(TouchScreen.Tap("GUI-Button-Cancel-Insufficient Currency"));
            Assert.True(TouchScreen.Tap("GUI-Button-Back"));
            GameRun.RunInto<SceneLobby>();
        }

        [Fact]
        public void ACashPackChosenInTheShopStaysUnpaid()
        {
            // The player opens the shop with no gold; only premium is checked here.
            OpenShop(0);
            int premium = SaveGameManager.Instance.SaveGame.Premium;

            Assert.True(TouchScreen.Tap("GUI-Button-Premium"));
            Assert.True(TouchScreen.Tap("GUI-Button-BuyPremium-1"));
            // The pack is chosen and then confirmed, yet after 60 frames premium must not have
            // changed.
            Assert.True(TouchScreen.Tap("GUI-Button-Confirm-BuyPremium-1"));
            Engine.Frames(60);

            Assert.Equal(premium, SaveGameManager.Instance.SaveGame.Premium);
        }
    }
}
