/*
 * Declares a static class of public string constants, most named with a Save_ prefix, gathered so
 * that other code can refer to one shared spelling of each string. Several values differ from
 * their field names, so a search for a stored string must use the value rather than the name.
 * Because every member is const, each value is copied into the referencing code at compile time,
 * so a changed value only takes effect where that code is rebuilt.
 */
using UnityEngine;

public static class SaveSettings
{
    /// <summary>
    /// Its value, Invalid, matches none of the other values here, so it cannot be mistaken for one
    /// of them.
    /// </summary>
    public const string INVALID_STRING = "Invalid";

	public const string Save_IsEncrypted = "IsEncrypted";
	public const string Save_IsFreshSave = "IsFreshSave";
	/// <summary>
	/// The value is LevelClearedAt_, not the field name, and ends with an underscore like many
	/// values here, such as Save_Orb and Save_Gold.
	/// </summary>
	public const string Save_LastCleared = "LevelClearedAt_";
	public const string Save_AudioSfx = "AudioSoundEffects";
	public const string Save_AudioBGM = "AudioSoundBackgroundMusic";
	public const string Save_Language = "Langugage_";
	public const string Save_Orb = "CurrentOrb_";
    public const string Save_Gold = "CurrentGold_";
    /// <summary>
    /// Unlike Save_Gold and Save_Orb, this value has no trailing underscore.
    /// </summary>
    public const string Save_Premium = "CurrentPremium";
    public const string Save_TotalPremium = "TotalPremium";
    public const string Save_FirstPremiumPurchase = "FirstPremiumPurchase_";
    public const string Save_AchievementCrown = "AchievementCrown_";
    /// <summary>
    /// Differs from Save_AchievementCrown's value by ending in s rather than an underscore, so the
    /// two are separate strings.
    /// </summary>
    public const string Save_AchievementCrownString = "AchievementCrowns";
	public const string Save_GachaTutorialAvailable = "GachaTutorialAvail";
	public const string Save_TeamTutorialAvailable = "TeamTutorialAvail";
	public const string Save_LevelUpTutorialAvailable = "LevelUpTutorialAvail";
	public const string Save_EvolveTutorialAvailable = "EvolveTutorialAvail";
	public const string Save_LeaderTutorialAvailable = "LeaderTutorialAvail";
	public const string Save_StageOneTutorialAvailable = "StageOneTutorialAvail";
	public const string Save_EquipmentTutorialAvailable = "EquipmentTutorialAvail";
	public const string Save_EquipmentTutorialCleared = "EquipmentTutorialCleared";
    public const string Save_EquipmentTutorialFlagCheck = "EquipmentTutorialFlagCheck";
    public const string Save_DotTutorialCleared = "DotTutorialCleared";
    public const string Save_TutorialCompleting = "TutorialCompleting";
    /// <summary>
    /// TutorialCompleted differs from Save_TutorialCompleting's value, TutorialCompleting, only in
    /// its ending, so the two must not be swapped.
    /// </summary>
    public const string Save_TutorialDone = "TutorialCompleted";
    public const string Save_FirstClearReward = "FirstClearReward";
	public const string Save_NewCrownIncrement = "NewCrownIncrement";
	public const string Save_AllCrownClearReward = "AllCrownClearReward";
	public const string Save_LastLogin = "LastLogin";
	public const string Save_LastDailyReset = "LastDailyReset";
	public const string Save_DailyRewardCycle = "DailyRewardCycle";
	public const string Save_DailyRewardTier = "DailyRewardTier";
	public const string Save_DailyRewardAvail = "DailyRewardAvail";
	public const string Save_EnergyLeft = "EnergyLeft";
	public const string Save_GiftedEnergy = "GiftedEnergy";
	public const string Save_RegenStartTime = "RegenStartTime";
	public const string Save_EnergyPurchaseChances = "EnergyPurchaseChances";
	public const string Save_MemoryUnlock = "MemoryUnlock_";
	public const string Save_MemoryRevealed = "MemoryRevealed_";
	/// <summary>
	/// The value adds Left to the field name, giving DailyDungeonAttemptsLeft.
	/// </summary>
	public const string Save_DailyDungeonAttempts = "DailyDungeonAttemptsLeft";
	/// <summary>
	/// The value is PoweredBossElement, while the other power boss values below begin with
	/// PowerBoss.
	/// </summary>
	public const string Save_PowerBossElem = "PoweredBossElement";
	public const string Save_PowerBossLevel = "PowerBossLevel_";
	public const string Save_PowerBossTries = "PowerBossTries";
	public const string Save_PowerBossLocked = "PowerBossLocked";
	public const string Save_PowerBossProgress = "PowerBossProgress";
	public const string Save_PowerBossCleared = "PowerBossCleared";
	/// <summary>
	/// This value is a prefix of Save_CommonDailyMorphTime's value, the two differing only by the
	/// trailing Time; Save_RareDailyMorph and Save_RareDailyMorphTime pair the same way.
	/// </summary>
	public const string Save_CommonDailyMorph = "CommonDailyMorph";
	public const string Save_CommonDailyMorphTime = "CommonDailyMorphTime";
	public const string Save_RareDailyMorph = "RareDailyMorph";
	public const string Save_RareDailyMorphTime = "RareDailyMorphTime";
	public const string Save_CollectedCommonMorph = "CollectedCommonMorph";
	public const string Save_CollectedAirMorph = "CollectedAirMorph";
	public const string Save_CollectedFireMorph = "CollectedFireMorph";
	public const string Save_CollectedEarthMorph = "CollectedEarthMorph";
	public const string Save_CollectedWaterMorph = "CollectedWaterMorph";
	public const string Save_CollectedRareMorph = "CollectedRareMorph";
	public const string Save_RewardType = "RewardType_";
	public const string Save_RewardCount = "RewardCount_";
	public const string Save_NumRewards = "NumRewards";
    public const string Save_VipTierClaimed = "VipTierClaimed_";
    public const string Save_VipTierUnlocked = "VipTierUnlocked_";
    public const string Save_AchievementCleared = "AchievementCleared_";
    public const string Save_AchievementProgress = "AchievementProgress_";
    public const string Save_AnnouncementSeen = "AnnouncementSeen_";
    /// <summary>
    /// The value is MessageSeen_, without the Text of the field name.
    /// </summary>
    public const string Save_MessageTextSeen = "MessageSeen_";
    public const string Save_AdsFreeCommonGacha = "AdsFreeCommonGacha";
    public const string Save_AdsFreeUncommonGacha = "AdsFreeUncommonGacha";
    public const string Save_AdsFreeRareGacha = "AdsFreeRareGacha";
    public const string Save_AdsFreeEnergyRegen = "AdsFreeEnergyRegen";
    public const string Save_AdsFreeElemateriaRedeem = "AdsFreeElemateriaRedeem";
    public const string Save_AdsFreePremiumRedeem = "AdsFreePremiumRedeem";
    public const string Save_FirstLoad = "FirstLoad";
	public const string Save_LoadFromServer = "LoadFromServer";
	public const string Save_CacheToClear = "CacheToClear";
	public const string Save_RequiresDownloadPrompt = "RequiresDownloadPrompt";
	/// <summary>
	/// The value HasDownloadReward drops the Collected of the field name.
	/// </summary>
	public const string Save_HasCollectedDownloadReward = "HasDownloadReward";
	public const string Save_DoubleTapEnabled = "DoubleTapEnabled";
	/// <summary>
	/// The value is shortened to BossRushGuestHS.
	/// </summary>
	public const string Save_BossRushGuestHighScore = "BossRushGuestHS";
	public const string Save_NewMemoryNowAvailable = "NewMemoryNowAvailable";
	public const string Save_PoweredBossNowAvailable = "PoweredBossNowAvailable";
	public const string Save_XPDarkletLootRunNowAvailable = "XPDarkletLootRunNowAvailable";
	public const string Save_CoreLootRunNowAvailable = "CoreLootRunNowAvailable";
	public const string Save_OrbLootRunNowAvailable = "OrbLootRunNowAvailable";
	public const string Save_LastBossDefeated = "LastBossDefeated";
	public const string Save_SeenRatingsPrompt = "SeenRatingsPrompt";
	public const string Save_BossRushReward = "BossRushReward_";
	public const string Save_LossCounter = "LossCounter";
	/// <summary>
	/// The value is IsGPGSEnabled rather than the field name.
	/// </summary>
	public const string Save_IsGooglePlayEnabled = "IsGPGSEnabled";
	public const string Save_IsLuckyWheelRewardCollected = "IsLuckyWheelRewardCollected_";
	public const string Save_LuckyWheelRewardIdString = "LuckyWheelRewardID";
	public const string Save_LuckyWheelRareRewardIndices = "LuckyWheelRareRewardIndices";
	/// <summary>
	/// This and the next value are LuckyWheelRegularRolls and LuckyWheelAdsRolls, without the Num
	/// and Done of the field names.
	/// </summary>
	public const string Save_LuckyWheelNumRegularRollsDone = "LuckyWheelRegularRolls";
	public const string Save_LuckyWheelNumAdsRollsDone = "LuckyWheelAdsRolls";
	public const string Save_LuckyWheelNextReset = "LuckyWheelNextReset";
	public const string Save_ServerSaveTimestamp = "ServerSaveTimestamp";
	public const string Save_ServerSaveID = "ServerSaveID";
	/// <summary>
	/// This and the next value are the bare words Inventory and Equipment, without the Save of the
	/// field names.
	/// </summary>
	public const string Save_InventorySave = "Inventory";
	public const string Save_EquipmentSave = "Equipment";
	public const string Save_BuildVersion = "BuildVersion";
	public const string Save_EquipmentLocalDefaultTimestamp = "EquipmentLocalDefaultTimestamp";
	public const string Save_EquipmentLocalAltTimestamp = "EquipmentLocalAltTimestamp";
	public const string Save_DarkletLocalDefaultTimestamp = "DarkletLocalDefaultTimestamp";
	public const string Save_DarkletLocalAltTimestamp = "DarkletLocalAltTimestamp";
    public const string Save_DarkletStarCount = "DarkletStarCount";
    public const string Save_PrePurchasePremiumCount = "PrePurchasePremiumCount";

    /// <summary>
    /// Both king bundle values drop the Is of their field names.
    /// </summary>
    public const string Save_IsKingBundleRedeemed = "KingBundleRedeemed";
    public const string Save_IsKingBundleSeen = "KingBundleSeen";

}
