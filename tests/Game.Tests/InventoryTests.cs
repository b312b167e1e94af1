/*
 * Tests the inventory screen's level-up, evolution and team editing, and the equipment screen's
 * upgrade, by tapping through them. It checks the darklets, the gold and the save. xUnit builds a
 * new instance for each test, so the constructor seeds a fresh save every time and adds the
 * fixture darklets, which the fields keep hold of so the tests can find their profile buttons by
 * UID. OpenInventory can add the spare type 3 that the evolution needs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The inventory's level-up, evolution and team, and the equipment's upgrades.</summary>
    public class InventoryTests : GameTest
    {
        private readonly DarkletInstance m_leader;
        private readonly DarkletInstance m_xp = new DarkletInstance(201);
        private readonly DarkletInstance m_type7 = new DarkletInstance(7);
        private readonly DarkletInstance m_type3 = new DarkletInstance(3) { Level = 10 };
        private readonly DarkletInstance m_spare3 = new DarkletInstance(3);

        /// <summary>
        /// A player with 500 gold whose twelve starting darklets make the team, led by one at level
        /// 9 of 10, and who also owns a small XP darklet, a darklet of type 7, and a type 3 at its
        /// maximum level, which evolves into type 31 by giving up another type 3.
        /// </summary>
        public InventoryTests()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"), ("DarkDotPlayer_CurrentGold_", "500"),
                ("DarkDotPlayer_DotTutorialCleared", "1"));
            GameRun.StartInto<SceneLobby>();
            // The leader is read from the team after loading, so it is one of the starting
            // darklets.
            m_leader = DarkletTeamManager.Instance.DarkletLeader;
            foreach (DarkletInstance darklet in new[] { m_xp, m_type7, m_type3 })
                PlayerInventoryManager.Instance.AddDarklet(darklet);
        }

        private static string Profile(DarkletInstance darklet)
        {
            // Profile buttons are named by the darklet's UID, so the name still matches after the
            // darklet changes type.
            return "GUI-Button-DarkletProfile-" + darklet.UID;
        }

        private void OpenInventory(bool withSecondType3 = true)
        {
            // The spare type 3 is left out when a test needs the evolution requirement to be
            // missing, or when the spare type 3 must not be in the list.
            if (withSecondType3)
                PlayerInventoryManager.Instance.AddDarklet(m_spare3);
            Assert.True(TouchScreen.Tap("GUI-Button-Team"));
            GameRun.RunInto<SceneInventory>();
        }

        /// <summary>Taps each button in turn, a second apart, as a finger would.</summary>
        private static void Tap(params string[] buttons)
        {
            foreach (string button in buttons)
            {
                // On failure, the message shows the button that was not found together with the
                // screen's text.
                Assert.True(TouchScreen.Tap(button), button + "\n" + GameRun.Screen());
                Engine.Frames(30);
            }
        }


        [Fact]
        public void FeedingADarkletRaisesItsLevelAndRemovesTheFedOne()
        {
            OpenInventory();
            int darklets = PlayerInventoryManager.Instance.Count;

            // The leader is chosen, then the empty sacrifice slot, then the XP darklet, and then
            // the level-up is confirmed twice.
            Tap("GUI-Button-Level", Profile(m_leader), "GUI-Button-EmptySacrifice", Profile(m_xp), "GUI-Button-LevelUpConfirm", "GUI-Button-Confirm-LevelUp");
            Engine.Frames(200);

            Assert.Equal(10, m_leader.Level);
            Assert.DoesNotContain(m_xp, PlayerInventoryManager.Instance.List);
            Assert.Equal(darklets - 1, PlayerInventoryManager.Instance.Count);
            // The level-up costs 90 gold, taking the 500 down to 410.
            Assert.Equal(410, SaveGameManager.Instance.SaveGame.Gold);
        }

        [Fact]
        public void ALevelUpCountsOnItsOwnDailyRowWhoseClaimGivesItsReward()
        {
            OpenInventory();
            Tap("GUI-Button-Level", Profile(m_leader), "GUI-Button-EmptySacrifice", Profile(m_xp), "GUI-Button-LevelUpConfirm", "GUI-Button-Confirm-LevelUp");
            Engine.Frames(200);
            Tap("GUI-Button-Rewards");
            string rows = GameRun.Screen();

            // Counting the description texts shows that there are 6 daily rows.
            Assert.Equal(6, rows.Split("GUI-Text-RewardDesc text=").Length - 1);
            Assert.DoesNotContain("GUI-Text-RewardDesc text=\"\"", rows);
            Tap("GUI-Button-ClaimReward-" + AchievementSettings.AchieveDaily_BuyConsumable);
            // No consumable was bought, so that row's claim gives nothing and the gold stays at
            // 410.
            Assert.Equal(410, SaveGameManager.Instance.SaveGame.Gold);
            Tap("GUI-Button-ClaimReward-" + AchievementSettings.AchieveDaily_LevelUp);
            // The level-up row gives 20 gold (410 to 430), and claiming it counts once toward the
            // daily row for collecting reward stars.
            Assert.Equal(430, SaveGameManager.Instance.SaveGame.Gold);
            Assert.Equal(1, AchievementsManager.Instance.GetAchievementProgress(AchievementTypes.DAILY, AchievementSettings.AchieveDaily_CollectRewardStars));
        }

        [Fact]
        public void FeedingABRankDarkletStopsAtItsMaxLevel()
        {
            // Type 31 is B rank. At level 9, a large XP darklet would take it beyond its max
            // level, so the level is capped there.
            var rankB = new DarkletInstance(31) { Level = 9 };
            var largeXp = new DarkletInstance(203);
            PlayerInventoryManager.Instance.AddDarklet(rankB);
            PlayerInventoryManager.Instance.AddDarklet(largeXp);
            // The spare type 3 is not needed here.
            OpenInventory(false);

            Tap("GUI-Button-Level", Profile(rankB), "GUI-Button-EmptySacrifice", Profile(largeXp), "GUI-Button-LevelUpConfirm", "GUI-Button-Confirm-LevelUp");
            Engine.Frames(200);

            Assert.Equal(rankB.MaxLevel, rankB.Level);
            Assert.DoesNotContain(largeXp, PlayerInventoryManager.Instance.List);
        }

        [Fact]
        public void EvolvingWithItsRequirementChangesTheType()
        {
            OpenInventory();

            // The evolution's requirement slot 0 is filled with the spare type 3, which is given
            // up when the evolution is confirmed.
            Tap("GUI-Button-Evolve", Profile(m_type3), "GUI-Button-SelectDarkletsEvolve-0", Profile(m_spare3), "GUI-Button-EvolveConfirm", "GUI-Button-Confirm-Evolve");
            Engine.Frames(200);

            // The darklet is found again by UID because its type changes while the UID stays the
            // same.
            Assert.Equal(31, PlayerInventoryManager.Instance.List.Find(d => d.UID == m_type3.UID).DarkletTypeID);
            Assert.DoesNotContain(m_spare3, PlayerInventoryManager.Instance.List);
        }

        [Fact]
        public void EvolvingWithoutItsRequirementIsRefused()
        {
            OpenInventory(false);

            Tap("GUI-Button-Evolve", Profile(m_type3), "GUI-Button-EvolveConfirm");

            // Without the requirement, the confirmation box never appears, and the type and the
            // gold stay as they were.
            Assert.Null(TouchScreen.FindActive("GUI-Button-Confirm-Evolve"));
            Assert.Equal(3, PlayerInventoryManager.Instance.List.Find(d => d.UID == m_type3.UID).DarkletTypeID);
            Assert.Equal(500, SaveGameManager.Instance.SaveGame.Gold);
        }

        [Fact]
        public void ATeamChangeIsKeptInTheSave()
        {
            OpenInventory();

            // Index 11 is a team slot, and it is swapped for the type 7 darklet.
            Tap("GUI-Button-EditTeam", Profile(DarkletTeamManager.Instance.List[11]), Profile(m_type7), "GUI-Button-TeamConfirm");
            Engine.Frames(30);
            // The profile is reloaded from disk so that the checks read the saved team and not the
            // one in memory.
            SaveGameManager.Instance.LoadProfile("DarkDotPlayer");
            SaveGameManager.Instance.SaveGame.Load(false);

            Assert.Equal(DarkletTeamManager.TeamSize, DarkletTeamManager.Instance.List.Count);
            // The team keeps its size, with only the type 7 darklet added in place of the one
            // swapped out.
            Assert.Single(DarkletTeamManager.Instance.List, d => d.DarkletTypeID == 7);
        }

        [Fact]
        public void OneUpgradeRaisesACorePartOneLevelForItsCost()
        {
            EquipmentInstance part = EquipmentManager.Instance.Equipments[0];
            // Ten tokens are enough for one upgrade.
            part.AddTokens(10);
            Assert.True(TouchScreen.Tap("GUI-Button-Equipment"));
            GameRun.RunInto<SceneEquipment>();

            Assert.True(TouchScreen.Tap("GUI-Button-EquipCol"));
            Assert.True(TouchScreen.Tap("GUI-Button-EquipCol-0"));
            Assert.True(TouchScreen.Tap("GUI-Button-Upgrade"));
            Assert.True(TouchScreen.Tap("GUI-Button-Confirm-Upgrade"));
            Engine.Frames(30);

            Assert.Null(TouchScreen.FindActive("GUI-Button-Confirm-Upgrade"));
            Assert.Equal(1, part.Level);
            Assert.Equal(5, part.mToken);
            // One upgrade costs 5 tokens (10 down to 5) and 100 gold (500 down to 400).
            Assert.Equal(400, SaveGameManager.Instance.SaveGame.Gold);
        }
    }
}
