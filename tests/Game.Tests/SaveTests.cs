/*
 * Checks the save in the lobby: progress written by one SaveGame object must be read back by a new
 * one loaded from the same profile. Each profile name must keep its own gold. A profile with
 * nothing stored must load as a new game's defaults. The darklet inventory is saved through
 * PlayerInventoryManager, separately from the SaveGame object.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The player's save: written, read back, kept apart by profile, and started anew.</summary>
    public class SaveTests : InLobby
    {
        [Fact]
        public void ASaveWrittenAndLoadedBackHoldsTheSameProgress()
        {
            SaveGame save = SaveGameManager.Instance.SaveGame;
            save.AddGold(500, false);
            save.AddPremium(7, false, false);
            save.LastClearedLevel = 12;
            save.SetAchievementCrowns(3, new[] { true, false, true });
            PlayerInventoryManager.Instance.AddDarklet(new DarkletInstance(59) { Level = 7 });
            // The inventory is written by its own call, so a darklet added without it would not
            // survive the reload.
            PlayerInventoryManager.Instance.SaveInventory();
            save.Save(false);
            // The count is taken after the darklet is added, so it includes the new one.
            int darklets = PlayerInventoryManager.Instance.Count;

            // Loading the profile again yields a new object, and Load then reads the stored values
            // into it.
            SaveGame loaded = (SaveGame)SaveGameManager.Instance.LoadProfile("DarkDotPlayer");
            loaded.Load(false);

            // Being a different object means the values checked below came from storage, not from
            // the object that wrote them.
            Assert.NotSame(save, loaded);
            Assert.Equal(500, loaded.Gold);
            Assert.Equal(7, loaded.Premium);
            Assert.Equal(12, loaded.LastClearedLevel);
            Assert.Equal(new[] { true, false, true }, loaded.GetAchievementCrowns(3).Take(3));
            Assert.Equal(darklets, PlayerInventoryManager.Instance.Count);
            Assert.Contains(PlayerInventoryManager.Instance.List, d => d.DarkletTypeID == 59 && d.Level == 7);
        }

        [Fact]
        public void TwoProfilesStayApart()
        {
            SaveGameManager.Instance.LoadProfile("First");
            SaveGameManager.Instance.SaveGame.AddGold(100, false);
            SaveGameManager.Instance.SaveGame.Save(false);

            // Switching to the second profile must show none of the first profile's 100 gold.
            SaveGameManager.Instance.LoadProfile("Second");
            Assert.Equal(0, SaveGameManager.Instance.SaveGame.Gold);
            SaveGameManager.Instance.SaveGame.AddGold(5, false);
            SaveGameManager.Instance.SaveGame.Save(false);

            // Each profile is loaded again at the end, so both values must have been kept apart in
            // storage.
            Assert.Equal(100, ((SaveGame)SaveGameManager.Instance.LoadProfile("First")).Gold);
            Assert.Equal(5, ((SaveGame)SaveGameManager.Instance.LoadProfile("Second")).Gold);
        }

        [Fact]
        public void AMissingSaveStartsANewGame()
        {
            SaveGame fresh = (SaveGame)SaveGameManager.Instance.LoadProfile("NeverPlayed");

            Assert.Equal(0, fresh.Gold);
            Assert.Equal(0, fresh.LastClearedLevel);
            Assert.False(fresh.TutorialComplete);
            Assert.Equal(Localizations.English, fresh.Language);
            // A new game starts with full energy.
            Assert.Equal(fresh.MaxEnergy, fresh.EnergyLeft);
            Assert.Equal(new[] { false, false, false }, fresh.GetAchievementCrowns(1).Take(3));
        }
    }
}
