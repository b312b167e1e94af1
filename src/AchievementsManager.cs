using System;
using System.Collections.Generic;
using System.Globalization;
using DorraLin;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// The player's achievements: daily, lifetime and special. Each has a progress count and tiers,
/// every tier with the count it requires, its reward, its stars and its description, read from
/// Resources/Data/Achievements. Progress and claimed rewards are kept in the save; Google Play
/// shows them when the player is signed in there.
/// </summary>
public class AchievementsManager : SingletonBehavior<AchievementsManager>
{
    /// <summary>
    /// One tier of an achievement.
    /// </summary>
    private class Tier
    {
        public int Required;
        public List<int[]> Rewards;
        public int Stars;
        public string[] Descriptions;
    }

    private const string PROGRESS_KEY = "AchievementProgress_";
    private const string CLAIMED_KEY = "AchievementClaimed_";

    /// <summary>
    /// Called once the player has signed in to Google Play from the game.
    /// </summary>
    public Action OnGPGPSLogIn;

    private Dictionary<AchievementTypes, SortedDictionary<int, List<Tier>>> m_achievements = new Dictionary<AchievementTypes, SortedDictionary<int, List<Tier>>>();

    /// <summary>
    /// Reads the achievement table: one tier a line, as type, ID, tier, required count, rewards
    /// (resource type:amount, separated by ';'), stars, then a description per language,
    /// tab-separated.
    /// </summary>
    public void LoadAchievements()
    {
        m_achievements = new Dictionary<AchievementTypes, SortedDictionary<int, List<Tier>>>();
        TextAsset table = Resources.Load<TextAsset>("Data/Achievements");
        if (table == null)
        {
            return;
        }
        foreach (string line in table.text.Split('\n'))
        {
            string[] cells = line.TrimEnd('\r').Split('\t');
            if (cells.Length < 7 || line.StartsWith("#"))
            {
                continue;
            }
            AchievementTypes type = (AchievementTypes)Enum.Parse(typeof(AchievementTypes), cells[0]);
            int id = int.Parse(cells[1], CultureInfo.InvariantCulture);
            SortedDictionary<int, List<Tier>> ofType;
            if (!m_achievements.TryGetValue(type, out ofType))
            {
                ofType = new SortedDictionary<int, List<Tier>>();
                m_achievements[type] = ofType;
            }
            List<Tier> tiers;
            if (!ofType.TryGetValue(id, out tiers))
            {
                tiers = new List<Tier>();
                ofType[id] = tiers;
            }
            List<int[]> rewards = new List<int[]>();
            foreach (string reward in cells[4].Split(';'))
            {
                string[] parts = reward.Split(':');
                rewards.Add(ItemSettings.New((ResourceType)Enum.Parse(typeof(ResourceType), parts[0]), int.Parse(parts[1], CultureInfo.InvariantCulture)));
            }
            tiers.Add(new Tier
            {
                Required = int.Parse(cells[3], CultureInfo.InvariantCulture),
                Rewards = rewards,
                Stars = int.Parse(cells[5], CultureInfo.InvariantCulture),
                Descriptions = new List<string>(cells).GetRange(6, cells.Length - 6).ToArray()
            });
        }
    }

    private List<Tier> Tiers(AchievementTypes type, int id)
    {
        SortedDictionary<int, List<Tier>> ofType;
        List<Tier> tiers;
        if (m_achievements.TryGetValue(type, out ofType) && ofType.TryGetValue(id, out tiers))
        {
            return tiers;
        }
        return new List<Tier>();
    }

    private static string Key(AchievementTypes type, int id)
    {
        return type + "_" + id;
    }

    public int GetNumOfAchievements(AchievementTypes type)
    {
        SortedDictionary<int, List<Tier>> ofType;
        return m_achievements.TryGetValue(type, out ofType) ? ofType.Count : 0;
    }

    public int GetNumTiers(AchievementTypes type, int id)
    {
        return Tiers(type, id).Count;
    }

    public int GetAchievementProgress(AchievementTypes type, int id)
    {
        return SaveGameManager.Instance.LoadInt(PROGRESS_KEY + Key(type, id), 0);
    }

    public void SetAchievementProgress(AchievementTypes type, int id, int progress)
    {
        SaveGameManager.Instance.SaveInt(PROGRESS_KEY + Key(type, id), progress);
    }

    /// <summary>
    /// Adds to the achievement's count; isNotifying tells the player when that reaches a tier.
    /// </summary>
    public void IncrementAchievementProgress(AchievementTypes type, int id, int amount = 1, bool isNotifying = true)
    {
        int before = GetAchievementProgress(type, id);
        SetAchievementProgress(type, id, before + amount);
        if (isNotifying && GetTierReached(type, id, before + amount) > GetTierReached(type, id, before))
        {
            new MessageGameGUI(GameGUIEvents.REWARDS_REFRESH);
        }
    }

    /// <summary>
    /// Adds to the count only while the given tier is the one being worked on, so a tier can be
    /// earned only by what counts for it.
    /// </summary>
    public void IncrementAchievementProgress(AchievementTypes type, int id, int tier, int amount, bool isNotifying = true)
    {
        if (GetTierReached(type, id, GetAchievementProgress(type, id)) == tier)
        {
            IncrementAchievementProgress(type, id, amount, isNotifying);
        }
    }

    /// <summary>
    /// How many tiers a count reaches.
    /// </summary>
    private int GetTierReached(AchievementTypes type, int id, int progress)
    {
        int reached = 0;
        foreach (Tier tier in Tiers(type, id))
        {
            if (progress >= tier.Required)
            {
                reached++;
            }
        }
        return reached;
    }

    /// <summary>
    /// The last tier the count has reached; -1 for none.
    /// </summary>
    public int GetLastUnlockedTier(AchievementTypes type, int id)
    {
        return GetTierReached(type, id, GetAchievementProgress(type, id)) - 1;
    }

    /// <summary>
    /// The tier the player works on now: the first whose reward is not yet claimed.
    /// </summary>
    private int CurrentTier(AchievementTypes type, int id)
    {
        List<Tier> tiers = Tiers(type, id);
        for (int i = 0; i < tiers.Count; i++)
        {
            if (!IsAchievementRewardClaimed(type, id, i))
            {
                return i;
            }
        }
        return Mathf.Max(0, tiers.Count - 1);
    }

    public int GetReqAmount(AchievementTypes type, int id)
    {
        return GetReqAmount(type, id, CurrentTier(type, id));
    }

    public int GetReqAmount(AchievementTypes type, int id, int tier)
    {
        List<Tier> tiers = Tiers(type, id);
        return tier >= 0 && tier < tiers.Count ? tiers[tier].Required : 0;
    }

    public List<int[]> GetReward(AchievementTypes type, int id)
    {
        return GetReward(type, id, CurrentTier(type, id));
    }

    public List<int[]> GetReward(AchievementTypes type, int id, int tier)
    {
        List<Tier> tiers = Tiers(type, id);
        return tier >= 0 && tier < tiers.Count ? tiers[tier].Rewards : new List<int[]>();
    }

    public int GetStarCount(AchievementTypes type, int id)
    {
        return GetStarCount(type, id, CurrentTier(type, id));
    }

    public int GetStarCount(AchievementTypes type, int id, int tier)
    {
        List<Tier> tiers = Tiers(type, id);
        return tier >= 0 && tier < tiers.Count ? tiers[tier].Stars : 0;
    }

    /// <summary>
    /// The description of the tier being worked on, in the language asked, else in English.
    /// </summary>
    public string GetDesc(AchievementTypes type, int id, Localizations locale)
    {
        List<Tier> tiers = Tiers(type, id);
        int tier = CurrentTier(type, id);
        if (tier >= tiers.Count)
        {
            return string.Empty;
        }
        string[] descriptions = tiers[tier].Descriptions;
        int index = (int)locale < descriptions.Length && !string.IsNullOrEmpty(descriptions[(int)locale]) ? (int)locale : 0;
        return descriptions.Length > 0 ? string.Format(descriptions[index], tiers[tier].Required) : string.Empty;
    }

    public bool IsAchievementRewardClaimed(AchievementTypes type, int id)
    {
        return IsAchievementRewardClaimed(type, id, CurrentTier(type, id));
    }

    public bool IsAchievementRewardClaimed(AchievementTypes type, int id, int tier)
    {
        return SaveGameManager.Instance.LoadInt(CLAIMED_KEY + Key(type, id) + "_" + tier, 0) == 1;
    }

    /// <summary>
    /// Claims the rewards of the tier being worked on, if the count has reached it.
    /// </summary>
    public List<int[]> ClaimAchievement(AchievementTypes type, int id)
    {
        return ClaimAchievement(type, id, CurrentTier(type, id));
    }

    /// <summary>
    /// Gives the tier's rewards once, when the count has reached the tier, and hands them back;
    /// none otherwise. A daily achievement's stars count towards the day's reward stars.
    /// </summary>
    public List<int[]> ClaimAchievement(AchievementTypes type, int id, int tier)
    {
        if (IsAchievementRewardClaimed(type, id, tier) || GetAchievementProgress(type, id) < GetReqAmount(type, id, tier))
        {
            return new List<int[]>();
        }
        SaveGameManager.Instance.SaveInt(CLAIMED_KEY + Key(type, id) + "_" + tier, 1);
        List<int[]> rewards = GetReward(type, id, tier);
        ItemSettings.ProcessReward(rewards);
        if (type == AchievementTypes.DAILY && id != AchievementSettings.AchieveDaily_CollectRewardStars)
        {
            IncrementAchievementProgress(type, AchievementSettings.AchieveDaily_CollectRewardStars, GetStarCount(type, id, tier));
        }
        SaveGameManager.Instance.SaveGame.Save(true);
        return rewards;
    }

    /// <summary>
    /// Starts the day's daily achievements over: their counts and claims are cleared.
    /// </summary>
    public void ResetDailyAchievements()
    {
        SortedDictionary<int, List<Tier>> daily;
        if (!m_achievements.TryGetValue(AchievementTypes.DAILY, out daily))
        {
            return;
        }
        foreach (KeyValuePair<int, List<Tier>> achievement in daily)
        {
            SaveGameManager.Instance.SaveInt(PROGRESS_KEY + Key(AchievementTypes.DAILY, achievement.Key), 0);
            for (int tier = 0; tier < achievement.Value.Count; tier++)
            {
                SaveGameManager.Instance.SaveInt(CLAIMED_KEY + Key(AchievementTypes.DAILY, achievement.Key) + "_" + tier, 0);
            }
        }
    }

    /// <summary>
    /// The stacked achievements count every tier reached at once: when a count has passed several
    /// tiers, the player hears of each.
    /// </summary>
    public void ResolveStackedAchievements()
    {
        foreach (int id in AchievementSettings.Stacked_Achievements)
        {
            if (GetLastUnlockedTier(AchievementTypes.ACHIEVEMENTS, id) >= 0 && !IsAchievementRewardClaimed(AchievementTypes.ACHIEVEMENTS, id))
            {
                new MessageGameGUI(GameGUIEvents.REWARDS_REFRESH);
                return;
            }
        }
    }

    /// <summary>
    /// Takes the achievement counts from the save's server copy, keeping the higher of the two.
    /// </summary>
    public void LoadAchievementProgressFromServer()
    {
        if (UserDataManager.Instance.IsGuest())
        {
            return;
        }
        foreach (KeyValuePair<AchievementTypes, SortedDictionary<int, List<Tier>>> ofType in m_achievements)
        {
            foreach (int id in ofType.Value.Keys)
            {
                string key = PROGRESS_KEY + Key(ofType.Key, id);
                int server = SaveGameManager.Instance.LoadInt(key, 0, true);
                if (server > SaveGameManager.Instance.LoadInt(key, 0))
                {
                    SaveGameManager.Instance.SaveInt(key, server);
                }
            }
        }
    }

    #region Google Play
    public void InitGooglePlay()
    {
        SocialMgr.Instance.Init();
    }

    public bool IsLoggedInGooglePlay()
    {
        return SocialMgr.Instance.IsLoggedIn;
    }

    public void LogInGooglePlay()
    {
        SocialMgr.Instance.OnLoginSuccessDelegate = delegate
        {
            if (OnGPGPSLogIn != null)
            {
                OnGPGPSLogIn();
            }
        };
        SocialMgr.Instance.SignIn(false);
    }

    public void LogOutGooglePlay()
    {
        SocialMgr.Instance.SignOut();
    }

    public void ShowGooglePlayAchievements()
    {
        if (IsLoggedInGooglePlay())
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
    }

    public void ShowGooglePlayLeaderboards()
    {
        if (IsLoggedInGooglePlay())
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
    }

    public void PostScoreGooglePlayLeaderboard(long score)
    {
        if (IsLoggedInGooglePlay())
        {
            PlayGamesPlatform.Instance.ReportScore(score, PlayServicesIds.leaderboard_global_leaderboard, null);
        }
    }

    #endregion
}
