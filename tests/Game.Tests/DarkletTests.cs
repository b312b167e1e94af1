/*
 * Checks darklet data against the shipped tables: which types the rare gacha draws, how an
 * attribute grows with level, how the team adds up elemental damage, and how the inventory
 * round-trips through save and load. The tests run from the lobby that the InLobby base sets up
 * and call the managers directly instead of going through the screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Darklets, their types and attributes, the gacha and the team, on the shipped data.</summary>
    public class DarkletTests : InLobby
    {
        [Fact]
        public void AGachaDrawGivesADarkletOfTheDrawnGroup()
        {
            var rare = new HashSet<int>(GachaManager.Instance.GetDarkletsInGachaType(GachaGroups.RARE).Select(d => d.DarkletTypeID));
            // The rare group is exactly types 31 to 80, because the range starts at 31 and has 50
            // items.
            Assert.Equal(Enumerable.Range(31, 50), rare.OrderBy(id => id));

            // Thirty draws give a good sample, and every drawn type has to belong to the rare set.
            for (int draw = 0; draw < 30; draw++)
                Assert.Contains(GachaManager.Instance.GachaNewDarklet(GachaGroups.RARE).DarkletTypeID, rare);
            // SMALL_XP has no draw pool, so the gacha returns null instead of a darklet.
            Assert.Null(GachaManager.Instance.GachaNewDarklet(GachaGroups.SMALL_XP));
        }

        [Fact]
        public void AnAttributeGrowsWithLevelByItsTypesProgression()
        {
            var linear = new DarkletInstance(1) { Level = 5 };
            var table = new DarkletInstance(56) { Level = 5 };

            // Type 1 (Dark) adds 10 + 2 a level; type 56 (Fire) reads 10 + 3 (l - 1) + (l - 1)² / 4 from its table.
            Assert.Equal(18f, linear.GetHardDamage()[(int)ComponentSettings.EnumElements.Dark]);
            // For a level 5 Fire darklet, l − 1 is 4, so the damage is 10 + 12 + 16 / 4, which
            // gives 26.
            Assert.Equal(26f, table.GetHardDamage()[(int)ComponentSettings.EnumElements.Fire]);
        }

        [Fact]
        public void TheTeamsElementalStatsAddUpItsDarklets()
        {
            var team = new List<DarkletInstance>();
            for (int slot = 0; slot < DarkletTeamManager.TeamSize; slot++)
            {
                // Types 1 and 10 are Dark, 2 is Fire; type 10 also shields.
                var darklet = new DarkletInstance(new[] { 1, 2, 10 }[slot % 3]) { Level = 1 + slot, Selected = true, Slot = slot };
                team.Add(darklet);
            }
            Assert.True(DarkletTeamManager.Instance.RefreshTeam(team));

            DarkletTeamManager.Instance.RefreshTeamStats();

            // Every type other than 2 is Dark, and all three types follow the same 10 + 2 a level
            // rule, so the expected totals are computed with that rule.
            float dark = team.Where(d => d.DarkletTypeID != 2).Sum(d => 10f + 2f * (d.Level - 1));
            float fire = team.Where(d => d.DarkletTypeID == 2).Sum(d => 10f + 2f * (d.Level - 1));
            Assert.Equal(dark, DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Dark));
            Assert.Equal(fire, DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Fire));
            // No darklet in the team is Ice, so Ice totals zero.
            Assert.Equal(0f, DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice));
        }

        [Fact]
        public void TheInventoryWrittenAndReadBackThroughTheSerializerIsTheSame()
        {
            PlayerInventoryManager inventory = PlayerInventoryManager.Instance;
            inventory.AddDarklet(new DarkletInstance(59) { Level = 7, Favorited = true });
            // A snapshot of the fields that persist is taken before saving, so that the type 3
            // added afterwards should not survive the reload.
            var saved = inventory.List.Select(d => (d.DarkletTypeID, d.Level, d.Favorited, d.Selected, d.Slot)).ToList();
            inventory.SaveInventory();
            inventory.AddDarklet(new DarkletInstance(3));

            inventory.LoadInventory();

            Assert.Equal(saved, inventory.List.Select(d => (d.DarkletTypeID, d.Level, d.Favorited, d.Selected, d.Slot)).ToList());
            // The name is looked up from the type's data on load, which is why it reads back as
            // type 59's name.
            Assert.Equal("Water Darklet 59", inventory.List.Last().Name);
        }
    }
}
