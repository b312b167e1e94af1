/*
 * Holds one player's saved progress in private fields and moves it to and from SaveGameManager's
 * key-value store: currencies, energy, tutorials, login bonus, memories, power bosses, the lucky
 * wheel, VIP tiers and crowns. Each value has a key constant. Many setters only change memory and
 * are written later by DoSave, while the currency, VIP, energy, free-morph and some flag methods
 * write their key at once, locally and, for signed-in players, online, sometimes also stamping
 * ServerSaveTimestamp and calling UserDataManager.SaveAsync. DoLoad reads the local store, derives
 * values such as the energy cap, runs energy refill and daily or lucky-wheel expiry checks, then
 * writes back or starts a background server load. Server saves and loads run on a worker Thread
 * guarded by a locked busy flag, and a coroutine polls that flag so the finishing step runs on the
 * main thread.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Amazon.CognitoIdentity;
using Amazon;

/// <summary>
/// SaveGame extends SaveGameManager.SaveGameBase, passes the profile name to the base constructor
/// and overrides DoSave and DoLoad. Values that callers see as booleans are kept as int 0 or 1 so
/// they can go through SaveInt and LoadInt. The getters treat only 1 as true, so any other stored
/// number reads as false.
/// </summary>
public class SaveGame : SaveGameManager.SaveGameBase {
	private const string mISENCRYPTED = "IsEncrypted";

    /// <summary>
    /// Set to true by DoSave, which also stores key IsEncrypted as 1; DoLoad reads it back from
    /// that key.
    /// </summary>
    private bool m_isEncrypted = false;

	private const string mDOWNLOADREWARD = "HasDownloadReward";

	private const string mRQSURVEYDL = "RequiresDownloadPrompt";

    /// <summary>
    /// Kept as 0 or 1. The RequiresDownloadPrompt setter writes it to the local store straight
    /// away, and DoLoad reads it back under key RequiresDownloadPrompt.
    /// </summary>
    private int m_requiresDownloadPrompt = 0;

	private const string mLOSSCOUNTER = "LossCounter";

	private const string mLOSETIPSAVAIL = "LoseTipsAvailability";

    private int m_lossCounter = 0;

    private int m_requiresLoseTips = 0;

	private const string mLASTBOSSKILLED = "LastBossDefeated";

    private int m_lastBossDefeated = 0;

	private const string mRATINGSPROMPTSEEN = "SeenRatingsPrompt";

    private int m_hasRatingPromptShown = 0;

	private const string mLASTBOSSID = "LastBossID";

    private int m_lastBossFought = 0;

	private const string mDOUBLETAPENABLED = "DoubleTapEnabled";

    private int m_isDoubeTapEnabled = 0;

	private const string mCURRWORLD = "CurrentWorldElement";

    /// <summary>
    /// The CurrWorld setter copies this into ManagerSettings.World_CurrentElement. It is not part
    /// of DoSave or DoLoad, so every new instance starts at World_Map.
    /// </summary>
    private WorldElements m_currWorld = WorldElements.World_Map;

    private const string mLASTCLEAREDAT = "LevelClearedAt_";

    /// <summary>
    /// Saved under the bare key LevelClearedAt_ with no suffix. SyncTutorialFlags writes 0, 1 or 2
    /// here as tutorial markers, and the equipment tutorial migration in DoLoad tests whether it is
    /// above 1.
    /// </summary>
    private int m_lastClearedLevel = 0;

	private const string mBOSSRUSHHS = "BossRushHighScore";

    /// <summary>
    /// Only SaveBossRushHighScoreLocal and LoadBossRushHighScoreLocal persist this, under key
    /// BossRushGuestHS; DoSave and DoLoad leave it alone.
    /// </summary>
    private ulong m_bossRushHighScore = 0;

	private const string mBOSSRUSHCLAIM = "BossRushReward_";

	private const string mSTART = "StartupDateTime";

    /// <summary>
    /// Starts at DateTime.MinValue and changes only through ResetStartupDateTime; it is never
    /// written to storage.
    /// </summary>
    private System.DateTime m_StartupTime = DateTime.MinValue;

	private const string mTIME = "ServerSaveTimestamp";

	private const string mACHIEVEMENTCROWNS = "AchievementCrowns";

    /// <summary>
    /// One bitmask per level, indexed from 0 to World_MaxLevelCount: bit j set means crown j is
    /// held. The list is null until ResetAchievementCrowns or LoadAchievementCrowns runs, so the
    /// crown methods and DoSave need one of those first.
    /// </summary>
    private List<int> m_achievements = null;

	private const string mLASTLOGIN = "LastLogin";

    /// <summary>
    /// Server time of the previous CheckDailyLoginReward call. Only its date part is compared when
    /// deciding whether a new login day has begun.
    /// </summary>
    private System.DateTime m_lastLogin;

	private const string mLASTDAILYRESET = "LastDailyReset";

    /// <summary>
    /// Kept at midnight. GetTimeSpanToDailyReset measures one day from it, and ResetDailyModes
    /// moves it to today's server date once that day has passed.
    /// </summary>
    private System.DateTime m_lastDailyReset;

	private const string mDAILYLOGINTIEREDREWARDDAY = "DailyRewardTier";

    /// <summary>
    /// Current step of the tiered login reward. When no key is stored, the loaders give -1, so the
    /// first CheckDailyLoginReward increment lands on tier 0.
    /// </summary>
    private int m_currentLoginBonusTier = 0;

	private const string mDAILYLOGINTIEREDREWARDCYCLE = "DailyRewardCycle";

    private int m_currentLoginBonusCycle = 0;

	private const string mHASERWARD = "DailyRewardAvail";

    private int m_isLoginRewardAvail = 0;

    private const string mDAILYDUNGEONATTEMPTSLEFT = "DailyDungeonAttemptsLeft";

    /// <summary>
    /// ResetDailyModes refills this each new day, with one extra attempt while VIP tier index 3 is
    /// claimed; ClaimVipReward on that tier also adds one straight away.
    /// </summary>
    private int m_dailyDungeonAttemptsLeft = 0;
    
	private const string mNEWMEMORYAVAIL = "NewMemoryNowAvailable";

    private int m_isNewMemoryNowAvailable = 0;

	private const string mPOWEREDBOSSAVAIL = "PoweredBossNowAvailable";

    private int m_isPoweredBossNowAvailable = 0;

	private const string mXPDARKLETLOOTRUNAVAIL = "XPDarkletLootRunNowAvailable";

    private int m_isXpDarkletLootRunNowAvailable = 0;

	private const string mCORELOOTRUNAVAIL = "CoreLootRunNowAvailable";

    private int m_isCoreLootRunNowAvailable = 0;

	private const string mORBLOOTRUNAVAIL = "OrbLootRunNowAvailable";

    private int m_isOrbLootRunNowAvailable = 0;

	private const int NumMemoryIDs = 12;

	private const string mNEWMEMORYID = "MemoryUnlock_";

    /// <summary>
    /// Memory slots, NumMemoryIDs long. Dark uses one slot per DarkMemoryType at its enum value
    /// plus the type, and every other world uses the slot two past its enum value. Each entry is
    /// the highest memory panel unlocked in that slot.
    /// </summary>
    private int[] m_memUnlock = null;

	private const string mNEWMEMORYIDREVEALED = "MemoryRevealed_";

    /// <summary>
    /// Same slot layout as m_memUnlock, holding the highest panel revealed. Only unlock counts are
    /// written online, so reveal state lives in the local store alone.
    /// </summary>
    private int[] m_memRevealed = null;

    //DeathMorph Start
	private const string mPOWEREDBOSS = "PoweredBossElement";

    /// <summary>
    /// ResetDailyModes sets World_Map at the start of each day; when the key is missing, the
    /// loaders store -1 cast to WorldElements.
    /// </summary>
    private WorldElements m_currPowerBossElem = WorldElements.World_Map;

	private const string mPOWEREDBOSSLEVELS = "PowerBossLevel_";

    /// <summary>
    /// Indexed by WorldElements value. Only the entries from Dark up to, but not including, the
    /// last value before Num_Elems are saved and loaded, each defaulting to 1.
    /// </summary>
    private int[] m_powerBossLevels = null;

	private const string mPOWEREBOSSTRIES = "PowerBossTries";

    private int m_powerBossTries = 0;

	private const string mPOWEREDBOSSLOCKED = "PowerBossLocked";

    private int m_powerBossLocked = 0;

	private const string mPOWEREDBOSSPROGRESS = "PowerBossProgress";

    /// <summary>
    /// Persisted with SaveFloat and LoadFloat, unlike the int-backed fields around it.
    /// </summary>
    private float m_powerBossProgress = 0;

	private const string mPOWEREDBOSSCLEARED = "PowerBossCleared";

    /// <summary>
    /// Holds a WorldElements value as an int. DoLoad defaults it to -1, and DoSave writes it
    /// locally; the server save and load do not include it.
    /// </summary>
    private int m_poweredBossCleared;
    //DeathMorph End

    private const string mSOUNDSETTINGSFX = "AudioSoundEffects";

    private int m_audioSFX;

	private const string mSOUNDSETTINGBGM = "AudioSoundBackgroundMusic";

    private int m_audioBGM;

	private const string mLANGUAGESETTING = "Langugage_";

    private int m_language;

	public bool RequiresEndingPrompt = false;

	private const string mFIRSTPREMIUMPURCHASE = "FirstPremiumPurchase_";
    /// <summary>
    /// One entry per tier in ItemSettings.PremiumPurchaseNumbers: 0 while the tier has never been
    /// bought, 1 after SetFirstPremiumPurchase. Each key is FirstPremiumPurchase_ followed by the
    /// tier index.
    /// </summary>
    private int[] m_firstPremiumPurchase = null;

	private const string mGEMS = "CurrentPremium";

	private const string mTOTALGEMS = "TotalPremium";

    /// <summary>
    /// Spendable premium balance. m_totalPremiums below grows only when AddPremium is told the
    /// amount came from a purchase, and spending never lowers it.
    /// </summary>
    private int m_premium = 0;

    private int m_totalPremiums = 0;

	private const string mGOLD = "CurrentGold_";

    private int m_gold = 0;

	private const string mORB = "CurrentOrb_";

    /// <summary>
    /// One balance per ItemSettings.ElementOrbs value below TOTALTYPES. Keys are CurrentOrb_
    /// followed by the enum member's name, so renaming an orb member orphans that saved balance.
    /// </summary>
    private int[] m_orbs = new int[(int)ItemSettings.ElementOrbs.TOTALTYPES];

    //Lucky Wheel Start
	private const string mLUCKYWHEELREWARDLIST = "LuckyWheelRewardID";
	private const string mLUCKYWHEELCOLLECTEDREWARDLIST = "IsLuckyWheelRewardCollected_";

    /// <summary>
    /// One 0 or 1 per lucky wheel slot, sized to LuckyWheelNumRewardSlots by the constructor;
    /// ResetDailyModes clears every slot each new day.
    /// </summary>
    private int[] m_luckyWheelCollectedRewards = null;

	private const string mLUCKYWHEELRARELIST = "LuckyWheelRareRewardIndices";

    /// <summary>
    /// Slot indices of the rare rewards, saved as two-digit pairs under
    /// LuckyWheelRareRewardIndices. It stays null until LoadLuckyWheelReward succeeds or the setter
    /// is used, and SaveLuckyWheelRewardList enumerates it.
    /// </summary>
    private List<int> m_luckyWheelRareRewardIndices = null;

	private const string mLUCKYWHEELREGULARROLLSTAKEN = "LuckyWheelRegularRolls";

    private int m_luckyWheelNumRegularRollsTaken = 0;

    private const string mLUCKYWHEELADSROLLSTAKEN = "LuckyWheelAdsRolls";

    private int m_luckyWheelNumAdsRollsTaken = 0;

	private const string mLUCKYWHEELRESET = "LuckyWheelNextReset";

    /// <summary>
    /// Time at which the roll counters next reset. DoLoad and OnLoadThreadFinished zero both
    /// counters and compute a new time with GetNextLuckyWheelReset once the clock has passed it.
    /// </summary>
    private System.DateTime m_luckyWheelNextReset;
    //Lucky Wheel End

    //1st Purchase Start
	private const int NumVipTiers = 4;

	private const string mVIPCLAIMED = "VipTierClaimed_";

    /// <summary>
    /// Indexed 0 to NumVipTiers - 1 and set to 1 by ClaimVipReward. The claim on index 0 decides
    /// the energy cap, and the claim on index 3 adds a daily dungeon attempt.
    /// </summary>
    private int[] m_vipTierClaimed = null;
	private const string mVIPUNLOCKED = "VipTierUnlocked_";

    /// <summary>
    /// Set to 1 by UnlockVIPTier. Unlocking and claiming are tracked separately, and only claiming
    /// changes energy or dungeon attempts.
    /// </summary>
    private int[] m_vipTierUnlocked = null;
    //1st Purchase End

    //RequestPanel Start
    private List<int[]> m_rewardToCollect = null;

	/// <summary>
	/// Pending reward i is stored as RewardType_i and RewardCount_i, with the number of rewards
	/// under NumRewards. In memory each reward is an int pair indexed by RewardArrayIndices.TYPE
	/// and QUANTITY.
	/// </summary>
	private const string mREWARDTYPE = "RewardType_";
	private const string mREWARDCOUNT = "RewardCount_";
	private const string mNUMREWARDS = "NumRewards";

    /// <summary>
    /// Written by the RewardsToCollect setter and by DoLoad. DoSave writes exactly this many
    /// entries, so a reward added straight to the returned list is counted only after the setter is
    /// called again.
    /// </summary>
    private int m_numRewards = 0;
    //RequestPanel End

    //CardPanel + MemoryPanel Start
	private const string mNUMCOMMONMORPH = "CommonDailyMorph";

    private int m_numFreeCommonMorph = 0;

	private const string mNUMRAREMORPH = "RareDailyMorph";

    private int m_numFreeRareMorph = 0;

	private const string mRAREMORPHSTART = "RareDailyMorphTime";

    /// <summary>
    /// Server time at which a free rare morph was last spent. CheckFreeRareMorph grants a new one
    /// once 24 hours have passed since it.
    /// </summary>
    private System.DateTime m_freeRareMorphStartTime;

	private const string mNUMCOMMON = "CollectedCommonMorph";

    private int m_numCollectedCommonMorph = 0;

	private const string mNUMFIRE = "CollectedFireMorph";

    private int m_numCollectedFireMorph = 0;

	private const string mNUMEARTH = "CollectedEarthMorph";

    private int m_numCollectedEarthMorph = 0;

	private const string mNUMWATER = "CollectedWaterMorph";

    private int m_numCollectedWaterMorph = 0;

	private const string mNUMAIR = "CollectedAirMorph";

    private int m_numCollectedAirMorph = 0;

	private const string mNUMRARE = "CollectedRareMorph";

    private int m_numCollectedRareMorph = 0;
    //CardPanel + MemoryPanel End

    //InGameMenu Start
	private const string mADSFREECOMGACHA = "AdsFreeCommonGacha";

    private int m_adsFreeCommonGachaCount = 0;

	private const string mADSFREEUNCGACHA = "AdsFreeUncommonGacha";

    private int m_adsFreeUncommonGachaCount = 0;

	private const string mADSFREERAREGACHA = "AdsFreeRareGacha";

    private int m_adsFreeRareGachaCount = 0;

	private const string mADSFREEENERGYREGEN = "AdsFreeEnergyRegen";

    private int m_adsFreeEnergyRegenCount = 0;

	private const string mADSFREEELEMATARIA = "AdsFreeElemateriaRedeem";
	private int m_adsFreeElematariaRedeemCount = 0;

	private const string mADSFREEPREMIUM = "AdsFreePremiumRedeem";
	private int m_adsFreePremiumRedeemCount = 0;
    //InGameMenu End

    //Tutorial Start
	private const string mGACHATUTAVAILABLE = "GachaTutorialAvail";

    private int m_isGachaTutorialAvailable = 0;

	private const string mTEAMTUTAVAILABLE = "TeamTutorialAvail";

    private int m_isTeamTutorialAvailable = 0;

	private const string mLEVELUPTUTAVAILABLE = "LevelUpTutorialAvail";

    private int m_isLevelUpTutorialAvailable = 0;

	private const string mEVOLVETUTAVAILABLE = "EvolveTutorialAvail";

    private int m_isEvolveTutorialAvailable = 0;

	private const string mLEADERTUTAVAILABLE = "LeaderTutorialAvail";

    private int m_isLeaderTutorialAvailable = 0;

	private const string mEQUIPMENTTUTAVAILABLE = "EquipmentTutorialCleared";
	private const string mEQUIPMENTTUTFLAGCHECK = "EquipmentTutorialFlagCheck";	//Added to keep Equipment tutorial prompt if updating old player to this patch

    private int m_isEquipmentTutorialCleared = 0;

	private const string mDQTUTAVAILABLE = "DotTutorialCleared";

    private int m_isDotTutorialCleared = 0;

	private const string mSTAGEONETUTAVAILABLE = "StageOneTutorialAvail";

    private int m_isStageOneTutorialAvailable = 0;

	private const string mTUTORIALCOMPLETING = "TutorialCompleting";

    private int m_isTutorialCompleting = 0;

	private const string mTUTORIALCOMPLETED = "TutorialCompleted";

    private int m_isTutorialCompleted = 0;
    //Tutorial End

    //Energy Start
	private const string mENERGYLEFT = "EnergyLeft";

    /// <summary>
    /// Regular energy. It is kept apart from gifted energy and is the pool that regeneration and
    /// the cap act on.
    /// </summary>
    private int m_energyLeft = 0;

    /// <summary>
    /// Not stored. DoLoad and ServerLoadThreadFunction derive it from whether VIP tier 0 is
    /// claimed, and ClaimVipReward replaces it.
    /// </summary>
    private int m_maxEnergy = 0;

	private const string mGIFTEDENERGY = "GiftedEnergy";

    /// <summary>
    /// Energy added by GiftEnergy. It is not capped by m_maxEnergy, and SpendEnergy uses it before
    /// regular energy.
    /// </summary>
    private int m_giftedEnergy = 0;

	private const string mREGENSTART = "RegenStartTime";

    /// <summary>
    /// Start of the current five-minute regeneration step. Of the two regen times, only this one is
    /// stored, under RegenStartTime.
    /// </summary>
    private System.DateTime m_regenStartTime;

    /// <summary>
    /// Not stored. The loaders recompute it as m_regenStartTime plus five minutes, and AddEnergy
    /// and RefillEnergy advance it in five-minute steps.
    /// </summary>
    private System.DateTime m_nextRegenTime;

	private const string mENERGYPURCHASEAVAIL = "EnergyPurchaseChances";
    /// <summary>
    /// ResetDailyModes sets this to 3 at the start of each day, and each cash-shop GiftEnergy takes
    /// one away.
    /// </summary>
    private int m_numChancesToPurchaseEnergy = 0;
    //Energy End

    //First Clear Start
	private const string mFIRSTCLEARREWARD = "FirstClearReward";

    private int m_hasFirstClearReward = 0;
    //First Clear End

    //New Crown Start
	private const string mNEWCROWNCOUNTER = "NewCrownIncrement";

    private int m_newCrownIncrement = 0;
    //New Crown End

    //All Clear Start
	private const string mALLCLEARREWARD = "AllCrownClearReward";

    private int m_hasAllCrownClearReward = 0;
    //All Clear End

    //Update Message Start
	private const string mUPDATEMESSEEN = "UpdateMessageSeen";

    private int m_hasUpdateMessageBeenSeen = 0;
    //Update Message End
    
    //Expansion Popup Message Start
	private const string mEXPMESSEEN = "ExpansionPopupSeen";

    private int m_hasExpPopupMessageBeenSeen = 0;
    //Expansion Popup Message End

    //Darklet Star Counter Start
	private const string mSTARCOUNT = "DarkletStarCount";

    private int m_darkletStarCount = 0;
    //Darklet Star Counter End

    //First Purchase Bundle Popup Start
	private const string mSHOWKINGBUNDLEPOPUP = "KingBundleSeen";
    private int m_isKingBundleSeen = 0;
    //First Purchase Bundle Popup End

    //First Purchase Bundle Start
	private const string mPREPURCHASEPREMIUMAMT = "PrePurchasePremiumCount";
	private const string mREDEEMKINGBUNDLE = "KingBundleRedeemed";
    private int m_numPrePurchasedPremium = 0;

    private int m_isKingBundleRedeemed = 0;
    //First Purchase Bundle End

    private int m_serverSaveID = -1;

    /// <summary>
    /// Sets the defaults for a profile with no saved data: sound and music on, English, level 0,
    /// and every per-slot array sized to its table. DoLoad overwrites most of these from storage
    /// afterwards.
    /// </summary>
    public SaveGame(string profileName) : base(profileName) {
        m_isEncrypted = false;

        m_currWorld = WorldElements.World_Map;
        m_audioSFX = 1;//ON
        m_audioBGM = 1;//ON
        m_language = (int)Localizations.English;//English
        m_lastClearedLevel = 0;//DefaultLevelCount;

		// Fallback clock, UTC shifted forward eight hours. The same expression stands in for
		// server time elsewhere whenever AWSAppDataManager.ServerTime() returns DateTime.MinValue.
		DateTime now = DateTime.UtcNow.AddHours(8);

        //Daily Login bonus
        m_lastLogin = now;
        // Date drops the time of day, matching how ResetDailyModes keeps m_lastDailyReset at
        // midnight.
        m_lastDailyReset = now.Date;

        m_freeRareMorphStartTime = now;
        m_memUnlock = new int[NumMemoryIDs];
        m_memRevealed = new int[NumMemoryIDs];
        m_powerBossLevels = new int[(int)WorldElements.Num_Elems];
        m_rewardToCollect = new List<int[]>();
		m_vipTierClaimed = new int[NumVipTiers];
		m_vipTierUnlocked = new int[NumVipTiers];
        m_luckyWheelCollectedRewards = new int[ItemSettings.LuckyWheelNumRewardSlots];
		m_firstPremiumPurchase = new int[ItemSettings.PremiumPurchaseNumbers.Length];

		m_lastBossFought = 0;
    }

    /// <summary>
    /// Identifies the current server save and is kept locally under ServerSaveID. A stored 0 means
    /// none yet, so the getter picks a random value and stores it; otherwise it returns the stored
    /// one. UnityEngine.Random.Range with int bounds excludes the upper bound, so values run from 1
    /// to int.MaxValue - 1 and can never equal the 0 marker.
    /// </summary>
    public int ServerSaveID
    {
        get
        {
            if (SaveGameManager.Instance.LoadInt("ServerSaveID", 0, false) == 0)
            {
                m_serverSaveID = UnityEngine.Random.Range(1, int.MaxValue);
                SaveGameManager.Instance.SaveInt("ServerSaveID", m_serverSaveID, false);
            }
            else
            {
                m_serverSaveID = SaveGameManager.Instance.LoadInt("ServerSaveID", 0, false);
            }
            return m_serverSaveID;
        }
    }
    /// <summary>
    /// Always draws a new random ID and stores it locally. OnLoadThreadFinished calls this after a
    /// server load, so later saves carry a new ID.
    /// </summary>
    private void ResetServerSaveID()
    {
        m_serverSaveID = UnityEngine.Random.Range(1, int.MaxValue);
        SaveGameManager.Instance.SaveInt("ServerSaveID", m_serverSaveID, false);
    }

    /// <summary>
    /// DoSave sets this to true on every call, and DoLoad takes it from the stored IsEncrypted key.
    /// </summary>
    public bool IsEncrypted
    {
        get { return m_isEncrypted; }
        set { m_isEncrypted = value; }
    }

    #region SERVER LOAD PROPERTIES
    //Added so that load is always from server when starting for the first time
    public bool IsLoadFromServer
    {
        // Reads key LoadFromServer from the local store. Any value other than 1, including the
        // missing-key default of 0, reads as false.
        get
        {
            int cIsLoadFromServer = SaveGameManager.Instance.LoadInt("LoadFromServer", 0, false);
            return (cIsLoadFromServer == 1) ? true : false;
        }
        set
        {
            int lVal = value ? 1 : 0;
            SaveGameManager.Instance.SaveInt("LoadFromServer", lVal, false);
        }
    }
    #endregion

    #region DOWNLOAD REWARD PROPERTIES

    /// <summary>
    /// Signed-in players read the online copy, so a reward taken on one device counts on all of
    /// them; guests read the local copy.
    /// </summary>
    public bool HasCollectedDownloadReward
    {
        get
        {
			//If Guest, save is local else it's online to keep track of all devices.
            if (!UserDataManager.Instance.IsGuest())
				return (SaveGameManager.Instance.LoadInt("HasDownloadReward", 0, true) == 1) ? true : false;
            else
                return (SaveGameManager.Instance.LoadInt("HasDownloadReward", 0, false) == 1) ? true : false;
        }
		// The local copy is always written, and signed-in players also get the online copy.
		set
		{
			int tempValue = (value) ? 1 : 0;
			SaveGameManager.Instance.SaveInt("HasDownloadReward", tempValue, false);
			if (!UserDataManager.Instance.IsGuest())
				SaveGameManager.Instance.SaveInt("HasDownloadReward", tempValue, true);
		}
    }

    /// <summary>
    /// The setter writes the local store at once; it has no online copy.
    /// </summary>
    public bool RequiresDownloadPrompt
    {
        get { return m_requiresDownloadPrompt == 1 ? true : false; }
        set
        {
			m_requiresDownloadPrompt = value ? 1 : 0;
			SaveGameManager.Instance.SaveInt("RequiresDownloadPrompt", m_requiresDownloadPrompt, false);
        }
    }

    #endregion

    #region STATISTICS
    /// <summary>
    /// These statistics live in memory. DoSave writes LossCounter, LastBossDefeated and the ratings
    /// flag, while LastBossFought and RequiresLoseTips are neither saved nor loaded.
    /// </summary>
    public int LossCounter {
		get { return m_lossCounter; }
		set { m_lossCounter = value; }
	}

    public bool RequiresLoseTips {
        get { return m_requiresLoseTips == 1 ? true : false; }
        set { m_requiresLoseTips = value ? 1 : 0; }
    }

    public int LastBossDefeated {
		get { return m_lastBossDefeated; }
		set { m_lastBossDefeated = value; }
	}

    public int LastBossFought {
        get { return m_lastBossFought; }
        set { m_lastBossFought = value; }
    }

    public bool HasRatingsPromptShown {
		get { return (m_hasRatingPromptShown == 1) ? true : false; }
		set { m_hasRatingPromptShown = (value) ? 1 : 0; }
	}

    /// <summary>
    /// Whether the player owns a darklet of that type.
    /// </summary>
    public bool IsDarkletCollected(int darkletTypeID)
    {
        // Exists returns true at the first inventory entry whose DarkletTypeID matches, and false
        // when the inventory is empty.
        return PlayerInventoryManager.Instance.List.Exists(d => d.DarkletTypeID == darkletTypeID);
    }

    /// <summary>
    /// Unlocks the full game once its purchase has been validated: the unlocked inventory replaces
    /// the tutorial's, and the save is written.
    /// </summary>
    public void UnlockGame()
    {
        PlayerInventoryManager.Instance.RefreshInventoryWithUnlockGame();
        Save(true);
    }

    public bool RequiresRatingsPrompt
    {
        get
        {
            // This only looks at the enum order: any boss level past the Dark value that marks the
            // prompt handled counts as reached.
            return (m_lastBossFought >= (int)WorldElements.Wind) ? true : false;
        }
    }
    #endregion

	#region DOUBLE TAP SWITCH
	/// <summary>
	/// The setter writes key DoubleTapEnabled locally at once; DoLoad reads it back, and DoSave
	/// does not include it.
	/// </summary>
	public bool IsDoubleTapEnabled {
		get { return (m_isDoubeTapEnabled == 1) ? true : false; }
		set {
			m_isDoubeTapEnabled = value ? 1 : 0;
			SaveGameManager.Instance.SaveInt("DoubleTapEnabled", m_isDoubeTapEnabled, false);
		}
	}
	#endregion

	#region WORLD PROPERTIES
    public WorldElements CurrWorld {
		get { return m_currWorld; }
		set { 
			// Setting CurrWorld also updates ManagerSettings.World_CurrentElement, so callers need
			// no second assignment.
			m_currWorld = value;
			ManagerSettings.World_CurrentElement = m_currWorld; //New for SceneWorldMap
		}
	}

    public int LastClearedLevel {
		get { return m_lastClearedLevel; }
		set { m_lastClearedLevel = value; }
	}
	#endregion

	#region BOSS RUSH
	/// <summary>
	/// The score lives in memory; SaveBossRushHighScoreLocal writes it and
	/// LoadBossRushHighScoreLocal reads it back.
	/// </summary>
	public ulong BossRushHighScore
	{
		get { return m_bossRushHighScore; }
		set { m_bossRushHighScore = value; }
	}

	public void SaveBossRushHighScoreLocal()
	{
		// A ulong does not fit SaveInt, so the score is written as its decimal string.
		SaveGameManager.Instance.SaveString("BossRushGuestHS", m_bossRushHighScore.ToString(), false);
	}

	public void LoadBossRushHighScoreLocal()
	{
		// ulong.TryParse sets the out value to 0 when the stored string is missing or not a
		// number, so a failed read resets the score to 0 rather than keeping the old one.
		ulong.TryParse(SaveGameManager.Instance.LoadString("BossRushGuestHS", false), out m_bossRushHighScore);
	}

	/// <summary>
	/// Signed-in players read the online flag and guests the local one. A missing key reads as 0,
	/// which means unclaimed.
	/// </summary>
	public bool IsBossRushRewardClaimed(int level)
	{
		return (SaveGameManager.Instance.LoadInt("BossRushReward_"+level, 0, (!UserDataManager.Instance.IsGuest()) ? true : false) == 1) ? true : false;
	}
	
	/// <summary>
	/// ResetDailyModes calls this with false for each reward in ItemSettings.BossRushRewardsList at
	/// the start of every day.
	/// </summary>
	public void SetBossRewardClaimState(int level, bool isClaimed)
	{
		int tempValue = (isClaimed) ? 1 : 0;
		SaveGameManager.Instance.SaveInt("BossRushReward_"+level, tempValue, false);
		if (!UserDataManager.Instance.IsGuest())
			SaveGameManager.Instance.SaveInt("BossRushReward_"+level, tempValue, true);
	}
	#endregion

    #region STARTUP PROPERTIES
    public System.DateTime StartupDateTime
    {
        get { return m_StartupTime; }
    }
	
    /// <summary>
    /// This is the only place that changes m_StartupTime.
    /// </summary>
    public void ResetStartupDateTime(System.DateTime newtime)
    {
        m_StartupTime = newtime;
    }
    #endregion

    #region CROWNS PROPERTIES
    /// <summary>
    /// Decodes one level's bitmask, bit j becoming crowns[j]. A stored 5, binary 101, gives crowns
    /// 0 and 2 true and the rest false. m_achievements must be loaded and level must be inside it.
    /// </summary>
    public bool[] GetAchievementCrowns(int level)
    {
        bool[] temp = new bool[(int)Crowns.MAX];
        for (int j = 0; j < (int)Crowns.MAX; ++j)
        {
            // Shifting right by j and taking the remainder of 2 tests bit j. For a non-negative
            // value this equals (value >> j) & 1.
            if ((m_achievements[level] >> (j)) % 2 == 1)
            {
                temp[j] = true;
            }
        }
        return temp;
    }

    /// <summary>
    /// Inverse of GetAchievementCrowns. For crowns {true, false, true} the result is 1 + 4 = 5. The
    /// array needs at least Crowns.MAX entries, and the level's old value is replaced, not merged.
    /// </summary>
    public void SetAchievementCrowns(int level, bool[] crowns)
    {
        int newCrown = 0;
        // Get the bit int for the list of crowns.
        for (int j = 0; j < (int)Crowns.MAX; ++j)
        {
            // j & 31 keeps the shift within an int's 32 bits.
            if(crowns[j]) newCrown += 1 << (j & 31);
        }
        m_achievements[level] = newCrown;
    }

    /// <summary>
    /// Cross checks the number of crowns achieved in SaveGame and increments the
    /// Crown Goal achievement to match in case they go out of sync for some reason.
    /// </summary>
    public void CorrectAchievementCrownAchievement()
    {
        // Counts every set bit across all levels and can only raise the achievement. With levels
        // holding 3 (two crowns) and 4 (one crown) against recorded progress 1, the total is 3 and
        // the achievement is incremented by 2; progress already at or above the total is left as
        // is.
        int totalCrowns = 0;
        int crownAchievementCount = AchievementsManager.Instance.GetAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_CrownAchievement);

        foreach (int cCrownCount in m_achievements)
        {
            for (int j = 0; j < (int)Crowns.MAX; ++j)
            {
                if ((cCrownCount >> j) % 2 == 1)
                {
                    totalCrowns++;
                }
            }
        }
        if(totalCrowns > crownAchievementCount)
        {
            AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_CrownAchievement, totalCrowns - crownAchievementCount, false);
        }
    }

    /// <summary>
    /// Builds World_MaxLevelCount + 1 zero entries, index 0 included, and zeroes the matching
    /// AchievementCrown_ keys locally. The online crown string changes only at the next server
    /// save.
    /// </summary>
    public void ResetAchievementCrowns() {
        m_achievements = new List<int>((ManagerSettings.World_MaxLevelCount + 1));
        for (int i = 0; i < (ManagerSettings.World_MaxLevelCount + 1); ++i) {
            m_achievements.Add(0);
            SaveGameManager.Instance.SaveInt("AchievementCrown_" + i, 0, false);
        }
    }
    #endregion

    #region LOGIN BONUS PROPERTIES
    public System.DateTime LastLogin
    {
        get { return m_lastLogin; }
    }
    public System.DateTime LastDailyReset
    {
        get { return m_lastDailyReset; }
    }
    public int CurrentLoginBonus
    {
        get { return m_currentLoginBonusTier; }
    }
    public int CurrentLoginCycle
    {
        get { return m_currentLoginBonusCycle; }
    }
    public bool IsLoginRewardAvailable
    {
        get { return (m_isLoginRewardAvail == 1) ? true : false; }
        set { m_isLoginRewardAvail = (value) ? 1 : 0; }
    }
	#region LOGIN BONUS
	//Server time is used to account for the following cases:
	//1. DST. Client clock will add 1hr but was never intended to be resapled and thus increment this bonus
	//2. Player changes Device Clock Forward and triggers the increment bonus
	//3. Time Zone changed
	
	//Call this whenever you go to MainMenu AND GOOGLE SERVICE CONNECT SUCCESSFUL
	public void DailyLoginCheck()
	{
		// The daily reset runs first, so the new m_lastDailyReset and refreshed counters are in
		// place before the login reward check; Save then writes both results.
		ResetDailyModes();

		CheckDailyLoginReward();
		
		Save();
	}
	
	public System.TimeSpan GetTimeSpanToDailyReset()
	{
		// Negative once more than a day has passed since the last reset, which is the test
		// ResetDailyModes uses. With the last reset at midnight and server time 01:00 the
		// following day, the result is minus one hour.
		return m_lastDailyReset.AddDays(1) - AWSAppDataManager.Instance.ServerTime();
	}
	
	/// <summary>
	/// A new login day starts when today's server date is on or after the day after the last
	/// login's date, whatever the hour: a last login at 23:50 and a check at 00:05 the next day
	/// counts. Otherwise the reward is marked unavailable and the tier stays. Either way
	/// m_lastLogin moves to the current server time.
	/// </summary>
	private void CheckDailyLoginReward(){
		//If the next login date is later than now
		if (AWSAppDataManager.Instance.ServerTime().Date >= m_lastLogin.AddDays(1).Date)
		{
			//Then no issue, just increment the bonus as per normal
			m_currentLoginBonusTier++;
			// Wraps the tier and moves the cycle on, modulo MaximumLoginBonusCycle. With a maximum
			// tier of 7 and 3 cycles, tier 6 becomes 7, wraps to 0, and cycle 2 becomes 0.
			if (m_currentLoginBonusTier >= ItemSettings.MaximumLoginBonusTier)
			{
				m_currentLoginBonusCycle = (m_currentLoginBonusCycle + 1) % ItemSettings.MaximumLoginBonusCycle;
				m_currentLoginBonusTier = 0;
			}
			
			IsLoginRewardAvailable = true;
		}
		else
		{
			//Else handle the case where the device's clock has tampered with the actual time
			//Resume as per normal if the current date in the device is earlier than the last login date
			//Do nothing (don't increment bonus) if its later
			IsLoginRewardAvailable = false; //And the bonus is not multiplied
		}
		
		//Even when we don't allow the player to purchase the bonus (or "Tampered Device"), it won't be declared here	
		m_lastLogin = AWSAppDataManager.Instance.ServerTime();
	}

	/// <summary>
	/// Nothing happens until GetTimeSpanToDailyReset turns negative. Then it refills the daily
	/// counters, regenerates the lucky wheel rewards, resets daily achievements and boss rush
	/// claims, and moves m_lastDailyReset to today's server date, so the block runs once per day.
	/// Passing true also saves afterwards.
	/// </summary>
	public void ResetDailyModes(bool requiresSaving = false)
	{		
		//Handle daily reset tickets
		if (GetTimeSpanToDailyReset().TotalSeconds < 0)
		{
			m_dailyDungeonAttemptsLeft = DailyDungeonSettings.MaxDailyDungeonAttempts;
			// Index 3 is the fourth entry of the zero-based VIP arrays.
			if(IsVipTierClaimed(3)) //Vip 4
			{
				m_dailyDungeonAttemptsLeft++;
			}
			// Power boss state starts the new day with World_Map as current element, one try and
			// no lock.
			m_currPowerBossElem = WorldElements.World_Map;
			m_powerBossTries = 1;
			m_powerBossLocked = 0;

			//When new day, reset purchase chances
			m_numChancesToPurchaseEnergy = 3;
			// Only the common free morphs refill here; the rare one follows its own 24-hour timer
			// in CheckFreeRareMorph.
			m_numFreeCommonMorph = ItemSettings.MaxFreeCommonMorphs;

			//Resspawn in ManageSettings.cs
			m_adsFreeCommonGachaCount = 0;
			m_adsFreeUncommonGachaCount = 0;
			m_adsFreeRareGachaCount = 0;
			m_adsFreeEnergyRegenCount = 0;
			m_adsFreeElematariaRedeemCount = 0;
			m_adsFreePremiumRedeemCount = 0;
			//Resspawn in ManageSettings.cs

			//Generate new lucky wheel rewards arrangement
			ItemSettings.GenerateLuckyWheelRewards();
			// Every slot is marked uncollected so the newly generated rewards all start fresh.
			for(int i = 0; i < m_luckyWheelCollectedRewards.Length; i++)
			{
				//Ignore duplicates, only 0 and 1
				m_luckyWheelCollectedRewards[i] = 0;
			}

			//Reset daily achievements
			AchievementsManager.Instance.ResetDailyAchievements();
			
			//Reset to 12MN
			m_lastDailyReset = AWSAppDataManager.Instance.ServerTime().Date; //Not the same as m_lastLogin because this is fixed!

			//Reset Boss Rush Rewards
			foreach(int[] reward in ItemSettings.BossRushRewardsList)
			{
				// Clears each boss rush reward's claim flag by its LINK_ID, locally and, for
				// signed-in players, online.
				SetBossRewardClaimState(reward[(int)RewardArrayIndices.LINK_ID], false);
			}
		}
		
		// Without requiresSaving, these changes stay in memory until the next Save.
		if (requiresSaving)
			Save();
	}
	
	/// <summary>
	/// Callers set this freely; ResetDailyModes refills it each day and DoSave writes it.
	/// </summary>
	public int NumDailyDungeonAttemptsLeft
	{
		get { return m_dailyDungeonAttemptsLeft; }
		set { m_dailyDungeonAttemptsLeft = value; }
	}
	#endregion
    #endregion

    #region NEW MEMORY PROPERTIES
    /// <summary>
    /// These availability flags change only in memory. DoSave writes them locally, and the server
    /// save does not include them.
    /// </summary>
    public bool IsNewMemoryNowAvailable
    {
        //Memory panels are fixed, no reset necessary
        get { return m_isNewMemoryNowAvailable == 1 ? true : false; }
        set { m_isNewMemoryNowAvailable = (value) ? 1 : 0; }
    }

	public bool IsPoweredBossNowAvailable
    {
        get { return m_isPoweredBossNowAvailable == 1 ? true : false; }
        set { m_isPoweredBossNowAvailable = (value) ? 1 : 0; }
    }

	public bool IsXPDarkletLootRunNowAvailable
	{
		get { return m_isXpDarkletLootRunNowAvailable == 1 ? true : false; }
		set { m_isXpDarkletLootRunNowAvailable = (value) ? 1 : 0; }
	}

	public bool IsCoreLootRunNowAvailable
	{
		get { return m_isCoreLootRunNowAvailable == 1 ? true : false; }
		set { m_isCoreLootRunNowAvailable = (value) ? 1 : 0; }
	}

    public bool IsOrbLootRunNowAvailable
    {
        get { return m_isOrbLootRunNowAvailable == 1 ? true : false; }
        set { m_isOrbLootRunNowAvailable = (value) ? 1 : 0; }
    }
    #endregion

    public WorldElements CurrPowerBossElem
    {
        get { return m_currPowerBossElem; }
        set { m_currPowerBossElem = value; }
    }

	public float PowerBossProgress
	{
	    get { return m_powerBossProgress; }
	    set { m_powerBossProgress = value; }
	}
	
	public bool PowerBossLocked
	{
		get { return m_powerBossLocked == 1 ? true : false; }
        set { m_powerBossLocked = value ? 1 : 0; }
	}
	
	/// <summary>
	/// Returns the live array, so a caller that changes an entry changes the level that DoSave
	/// writes.
	/// </summary>
	public int[] PowerBossLevel
	{
		get { return m_powerBossLevels; }
		set { m_powerBossLevels = value; }
	}

    public int PowerBossTries
    {
        get { return m_powerBossTries; }
        set { m_powerBossTries = value; }
    }

	/// <summary>
	/// Casts between the stored int and WorldElements. A stored -1 gives a value outside the named
	/// members.
	/// </summary>
	public WorldElements PoweredBossCleared {
		get { return (WorldElements)m_poweredBossCleared; }
		set { m_poweredBossCleared = (int)value; }
	}

	#region SOUNDS PROPERTIES
	/// <summary>
	/// Audio and language settings change in memory; DoSave writes them locally, and the server
	/// save does not include them.
	/// </summary>
	public bool AudioSFX
    {
        get { return m_audioSFX == 1 ?true : false; }
        set { m_audioSFX = value ? 1 : 0; }
    }
    public bool AudioBGM
    {
        get { return m_audioBGM == 1 ? true : false; }
        set { m_audioBGM = value ? 1 : 0; }
    }

    public void ToggleAudioSFX()
    {
        AudioSFX = !AudioSFX;
    }

    public void ToggleAudioBGM()
    {
        AudioBGM = !AudioBGM;
    }
    #endregion

    #region LANGUAGE PROPERTIES
    /// <summary>
    /// Stored as the int value of Localizations, so reordering that enum changes which language a
    /// saved number means.
    /// </summary>
    public Localizations Language
    {
        get { return (Localizations)m_language; }
        set { m_language = (int)value; }
    }
    #endregion

	/// <summary>
	/// True while the tier has never been bought. tier must be a valid index into
	/// ItemSettings.PremiumPurchaseNumbers.
	/// </summary>
	public bool IsFirstPremiumPurchase(int tier)
	{
		return m_firstPremiumPurchase[tier] == 0;
	}

	/// <summary>
	/// Marks the tier as bought and writes it at once: locally always, online for signed-in
	/// players. With requiresSync it also stamps ServerSaveTimestamp in both stores and calls
	/// UserDataManager.SaveAsync.
	/// </summary>
	public void SetFirstPremiumPurchase(int tier, bool requiresSync = true)
	{
		m_firstPremiumPurchase[tier] = 1;
		SaveGameManager.Instance.SaveInt(mFIRSTPREMIUMPURCHASE+tier, m_firstPremiumPurchase[tier], false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt(mFIRSTPREMIUMPURCHASE+tier, m_firstPremiumPurchase[tier], true);
			if (requiresSync)
			{
				// DoLoad treats an online ServerSaveTimestamp that is missing or does not parse as
				// a sign of no server save, so each immediate sync records one.
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), false);
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), true);
				UserDataManager.Instance.SaveAsync();
			}
		}
	}

    #region GEMS+GOLD+ORBS PROPERTIES
    /// <summary>
    /// Returns the live array. Writing to it skips the immediate store writes that AddOrbs and
    /// SpendOrbs make, leaving the change for DoSave.
    /// </summary>
    public int[] Orbs
    {
        get { return m_orbs; }
    }
    public int Premium
    {
        get { return m_premium; }
    }
    public int TotalPremiums
    {
        get { return m_totalPremiums; }
    }
    public int Gold
    {
        get { return m_gold; }
    }

    /// <summary>
    /// Every Add and Spend method below changes the field, writes the local key, and for signed-in
    /// players writes the online key and, when requiresSync is true, stamps ServerSaveTimestamp in
    /// both stores and calls SaveAsync. No range check is made on amt. The new balance is returned.
    /// </summary>
    public int AddOrbs(ItemSettings.ElementOrbs type, int amt, bool requiresSync = true)
    {
        m_orbs[(int)type] += amt;
        // The key suffix is the enum member's name, the same names DoSave and DoLoad get from
        // Enum.GetNames.
        SaveGameManager.Instance.SaveInt(mORB + type.ToString(), m_orbs[(int)type], false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt(mORB + type.ToString(), m_orbs[(int)type], true);
			if (requiresSync)
			{
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), false);
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), true);
				UserDataManager.Instance.SaveAsync();
			}
		}
        return m_orbs[(int)type];
    }
	//gemcost too
    public int AddPremium(int amt, bool isPurchase = false, bool requiresSync = true)
    {
        // With isPurchase true, the amount is also added to m_totalPremiums. The online total is
        // written on every call by a signed-in player, purchase or not.
        m_premium += amt;
        SaveGameManager.Instance.SaveInt(mGEMS, m_premium, false);
        if(isPurchase) {
            m_totalPremiums += amt;
            SaveGameManager.Instance.SaveInt(mTOTALGEMS, m_totalPremiums, false);
        }
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt(mGEMS, m_premium, true);
			SaveGameManager.Instance.SaveInt(mTOTALGEMS, m_totalPremiums, true);
			if (requiresSync)
			{
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), false);
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), true);
				UserDataManager.Instance.SaveAsync();
			}
		}
        return m_premium;
    }
    public int AddGold(int amt, bool requiresSync = true)
    {
        m_gold += amt;
        SaveGameManager.Instance.SaveInt(mGOLD, m_gold, false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt(mGOLD, m_gold, true);
			if (requiresSync)
			{
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), false);
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), true);
				UserDataManager.Instance.SaveAsync();
			}
		}
        return m_gold;
    }

    public bool SpendOrbs(ItemSettings.ElementOrbs type, int amt, bool requiresSync = true)
    {
        // When the balance would drop below zero, it returns false and changes nothing; spending
        // down to exactly 0 is allowed. With 30 orbs, spending 30 leaves 0, and spending 31
        // returns false.
        if(m_orbs[(int)type] - amt < 0) return false;
        m_orbs[(int)type] -= amt;
        SaveGameManager.Instance.SaveInt(mORB + type.ToString(), m_orbs[(int)type], false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt(mORB + type.ToString(), m_orbs[(int)type], true);
			if (requiresSync)
			{
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), false);
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), true);
				UserDataManager.Instance.SaveAsync();
			}
		}
        return true;
    }
    
	//gemcost too
	public bool SpendPremium(int amt, bool requiresSync = true)
    {
        // Same check for premium: with 50, a spend of 60 returns false and nothing is written.
        if(m_premium - amt < 0) return false;
        m_premium -= amt;
        SaveGameManager.Instance.SaveInt(mGEMS, m_premium, false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt(mGEMS, m_premium, true);
			if (requiresSync)
			{
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), false);
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), true);
				UserDataManager.Instance.SaveAsync();
			}
		}
        return true;
    }
    public bool SpendGold(int amt, bool requiresSync = true)
    {
        // Same check for gold; only a successful spend is written or synced.
        if(m_gold - amt < 0) return false;
        m_gold -= amt;
        SaveGameManager.Instance.SaveInt(mGOLD, m_gold, false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt(mGOLD, m_gold, true);
			if (requiresSync)
			{
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), false);
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), true);
				UserDataManager.Instance.SaveAsync();
			}
		}
        return true;
    }
    #endregion

	#region LUCKY WHEEL
	public List<int> LuckyWheelRareRewardIndices
	{
		get { return m_luckyWheelRareRewardIndices; }
		set { m_luckyWheelRareRewardIndices = value; }
	}

	public int LuckyWheelNumRegularRollsTaken
	{
		get { return m_luckyWheelNumRegularRollsTaken; }
		set { m_luckyWheelNumRegularRollsTaken = value; }
	}

	public int LuckyWheelNumAdsRollsTaken
	{
		get { return m_luckyWheelNumAdsRollsTaken; }
		set { m_luckyWheelNumAdsRollsTaken = value; }
	}

	public System.DateTime LuckyWheelNextReset
	{
		get { return m_luckyWheelNextReset; }
		set { m_luckyWheelNextReset = value; }
	}

	public bool IsLuckyWheelRewardObtained(int index)
	{
		// index must be inside the slot array, and only a stored 1 counts as obtained.
		return m_luckyWheelCollectedRewards[index] == 1;
	}

	public void SetLuckyWheelRewardCollectionState(int index, bool isCollected)
	{
		// This changes memory only; DoSave and the server save write the flags.
		m_luckyWheelCollectedRewards[index] = isCollected ? 1 : 0;
	}

	//-4 to account for the 4 rolls already in use for this day in the in-game popup window
	public int GetLuckyWheelNumAvailableRewards()
	{
		// Counts the uncollected slots and subtracts the rolls granted per day. With 10 slots and
		// 3 collected, 7 remain; with 2 regular and 2 ad rolls the result is 3. The result can be
		// zero or negative.
		int numAvail = 0;
		foreach(int reward in m_luckyWheelCollectedRewards)
		{
			if(reward == 0)
				numAvail++;
		}
		return numAvail - (ItemSettings.LuckyWheelNumRegularRolls + ItemSettings.LuckyWheelNumAdsRolls);
	}

	//Saves the offered rewards 
	public void SaveLuckyWheelRewardList(bool isSaveToServer, bool requiresSync = true)
	{
		//Type uses a enum
		//rewardID(2-Digit)+Quantity(5-Digit) 
		StringBuilder saveStr = new StringBuilder(7*ItemSettings.LuckyWheelNumRewardSlots);
		// Each slot becomes seven digits, a two-digit type and a five-digit quantity, zero-padded.
		// Type 3 with quantity 250 gives 03 then 00250, stored as 0300250. A type of 100 or more,
		// or a quantity of 100000 or more, makes the entry longer, and IsLuckyWheelRewardsSaved
		// then rejects the whole string by its length.
		for(int i = 0; i < ItemSettings.LuckyWheelNumRewardSlots; i++)
		{
			//Gather the info to be saved
			int[] reward = ItemSettings.LuckyWheelRewards[i];
			// ItemSettings.LuckyWheelRewards must hold an entry for every slot.
			StringBuilder rewardID = new StringBuilder(7);

			//Reward type
			if(reward[(int)RewardArrayIndices.TYPE] < 10)
				rewardID.Append("0");
			rewardID.Append(reward[(int)RewardArrayIndices.TYPE].ToString());

			//Reward quantity - padded to 5 digits
			if(reward[(int)RewardArrayIndices.QUANTITY] < 10)
				rewardID.Append("0");
			// Together the four checks pad to five digits: 7 gets four zeros, 250 gets two, 12345
			// none.
			if(reward[(int)RewardArrayIndices.QUANTITY] < 100)
				rewardID.Append("0");
			if(reward[(int)RewardArrayIndices.QUANTITY] < 1000)
				rewardID.Append("0");
			if(reward[(int)RewardArrayIndices.QUANTITY] < 10000)
				rewardID.Append("0");
			rewardID.Append(reward[(int)RewardArrayIndices.QUANTITY].ToString());

			//Append to string to save
			saveStr.Append(rewardID);
		}
		// isSaveToServer picks the store, and the rare list below goes to the same one.
		SaveGameManager.Instance.SaveString(mLUCKYWHEELREWARDLIST, saveStr.ToString(), isSaveToServer);
		
		//Save rare reward index
		StringBuilder rareIndices = new StringBuilder(4);
		// Each index becomes two digits, so [3, 11] is stored as 0311.
		// m_luckyWheelRareRewardIndices must not be null here.
		foreach(int index in m_luckyWheelRareRewardIndices)
		{
			if(index < 10)
				rareIndices.Append("0");
			rareIndices.Append(index.ToString());
		}

		SaveGameManager.Instance.SaveString(mLUCKYWHEELRARELIST, rareIndices.ToString(), isSaveToServer);

		// Only a signed-in player with requiresSync pushes the data online now.
		// ServerSaveThreadFunction passes false, and OnSaveThreadFinished calls SaveAsync
		// afterwards.
		if(!UserDataManager.Instance.IsGuest() && requiresSync)
			UserDataManager.Instance.SaveAsync();
	}

	public bool IsLuckyWheelRewardsSaved(bool isFromServer)
	{
		string cSavedPattern = SaveGameManager.Instance.LoadString(mLUCKYWHEELRARELIST, isFromServer);
		string cSavedRewards = SaveGameManager.Instance.LoadString(mLUCKYWHEELREWARDLIST, isFromServer);
		// Both strings must exist, must not be the word Invalid, and must have exact lengths: two
		// characters per rare reward and seven per slot. Anything else makes LoadLuckyWheelReward
		// return without changes.
		return !string.IsNullOrEmpty(cSavedPattern) && cSavedPattern != "Invalid" && cSavedPattern.Length == (ItemSettings.LuckyWheelNumRareRewards * 2) && 
			!string.IsNullOrEmpty(cSavedRewards) && cSavedRewards != "Invalid" && cSavedRewards.Length == (ItemSettings.LuckyWheelNumRewardSlots * 7);
	}

	//Checks the saved offered rewards. If empty, it does nothing. This includes the regular rewards
	//and the rare rewards
	public void LoadLuckyWheelReward(bool isFromServer)
	{
		//Called when loading server to store data locally
		if(!IsLuckyWheelRewardsSaved(isFromServer))
			return;
		
		//First load the regular rewards...
		string savedRewards = SaveGameManager.Instance.LoadString(mLUCKYWHEELREWARDLIST, isFromServer);
		// The length check guarantees seven characters per slot, so every Substring below is in
		// range; slot i covers characters 7 * i through 7 * i + 6.
		for(int i = 0; i < ItemSettings.LuckyWheelNumRewardSlots; i++)
		{
			//Each reward info is of fixed-length so measure it accordingly...
			string rewardID = savedRewards.Substring((7 * i), 7);
			
			//Format: ID (2-Digit)+Quantity (5-Digit). Ex: 1201100 -> 12|01100
			//	Since it's fixed-lengh, we can use the ff.:
			//  1. String to int
			StringBuilder rewardTypeStr = new StringBuilder(rewardID);
			// One builder keeps the first two characters as the type, and the other drops them to
			// keep the five-digit quantity: 0300250 becomes 03 and 00250, parsed as 3 and 250.
			rewardTypeStr.Remove(2, rewardID.Length - 2);
			int rewardTypeInt;
			
			StringBuilder rewardQuantityStr = new StringBuilder(rewardID);
			rewardQuantityStr.Remove(0, 2);
			int rewardQuantityInt;
			
			// A non-numeric entry stops the loop. Slots before it keep their newly read rewards,
			// and later slots keep whatever ItemSettings.LuckyWheelRewards already held.
			if(!int.TryParse(rewardTypeStr.ToString(), out rewardTypeInt) || !int.TryParse(rewardQuantityStr.ToString(), out rewardQuantityInt))
				break;
			
			// The jagged array is created only when it is absent, so existing rewards are
			// overwritten slot by slot rather than replaced as a whole.
			if(ItemSettings.LuckyWheelRewards == null)
			{
				ItemSettings.LuckyWheelRewards = new int[ItemSettings.LuckyWheelNumRewardSlots][];
			}
			ItemSettings.LuckyWheelRewards[i] = new int[] { rewardTypeInt, rewardQuantityInt };
		}
		
		//Then load the index of the rare rewards...
		m_luckyWheelRareRewardIndices = new List<int>();
		string rareRewards = SaveGameManager.Instance.LoadString(mLUCKYWHEELRARELIST, isFromServer);
		for(int j = 0; j < rareRewards.Length; j += 2)
		{
			// int.Parse throws if a pair is not numeric, since the validity check only tested the
			// length.
			m_luckyWheelRareRewardIndices.Add(int.Parse(rareRewards.Substring(j, 2)));
		}
	}

	//Call to reset wheel rolls to zero, usually called after displaying the post-roll popup window
	public void ResetLuckyWheelRollCount()
	{
		// Both roll counters go to zero and the next reset time is computed before the base Save
		// writes them.
		m_luckyWheelNumRegularRollsTaken = 0;
		m_luckyWheelNumAdsRollsTaken = 0;
		m_luckyWheelNextReset = GetNextLuckyWheelReset();
		Save();
	}

	public System.DateTime GetNextLuckyWheelReset()
	{
		System.DateTime nextDateTime = System.DateTime.MinValue;
		// Uses server time, or the eight-hour UTC fallback when server time is DateTime.MinValue.
		System.DateTime currDateTime = AWSAppDataManager.Instance.ServerTime() == System.DateTime.MinValue ? System.DateTime.UtcNow.AddHours(8) : AWSAppDataManager.Instance.ServerTime();
		int preResetTime = 0;
		// Expects LuckyWheelResetTimes as hours of the day in ascending order. Each pass tests
		// whether the current hour lies between the previous reset hour (inclusive) and this one
		// (exclusive). With resets at 6, 17 and 23 and the time 15:10, the first test fails and
		// the second picks 17:00 today. At exactly 17:00 the hour is no longer below 17, so 23:00
		// is picked.
		for(int i = 0; i < ItemSettings.LuckyWheelResetTimes.Count; i++)
		{
			//Case 1:
			//i.e. Current= [12,6], Next=[17]
			if(currDateTime.Hour >= preResetTime && currDateTime.Hour < ItemSettings.LuckyWheelResetTimes[i])
			{
				//If it's 3pm, see if 5PM is available; if 5PM is already here, use 7PM
				//If there's are 3 resets a day (6AM, 5PM, 11PM), at 3PM, set ot seflect 5PM
				nextDateTime = new System.DateTime(currDateTime.Year, currDateTime.Month, currDateTime.Day, ItemSettings.LuckyWheelResetTimes[i],0,0);
				break;
			}

			//Get prerest time to use for case 1
			preResetTime = ItemSettings.LuckyWheelResetTimes[i];
		}
		//Case 2: past the last reset time of the day, use the first reset time of the next day
		if(nextDateTime == System.DateTime.MinValue)
		{
			// Reached when the hour is at or past the last reset hour: at 23:30 with the list
			// above, the result is 6:00 on the next day.
			nextDateTime = new System.DateTime(currDateTime.Year, currDateTime.Month, currDateTime.Day, ItemSettings.LuckyWheelResetTimes[0],0,0);
			// AddDays rolls over month and year ends correctly.
			nextDateTime = nextDateTime.AddDays(1);
		}

		return nextDateTime;
	}
	#endregion

    #region VIP
    public bool IsVipTierClaimed(int tier)
    {
        // tier must be between 0 and NumVipTiers - 1.
        return m_vipTierClaimed[tier] == 1;
    }
    public bool IsVipTierUnlocked(int tier)
    {
        return m_vipTierUnlocked[tier] == 1;
    }
    /// <summary>
    /// The tier is written at once in the same way as the currency methods. Unlocking changes
    /// neither energy nor dungeon attempts; ClaimVipReward does that.
    /// </summary>
    public void UnlockVIPTier(int tier, bool requiresSync = true)
    {
        m_vipTierUnlocked[tier] = 1;
        SaveGameManager.Instance.SaveInt(mVIPUNLOCKED+tier, m_vipTierUnlocked[tier], false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt(mVIPUNLOCKED+tier, m_vipTierUnlocked[tier], true);
			if (requiresSync)
			{
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), false);
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), true);
				UserDataManager.Instance.SaveAsync();
			}
		}
    }
    public void ClaimVipReward(int tier, bool requiresSync = true)
    {
        m_vipTierClaimed[tier] = 1;
        // Claiming tier 0 sets the cap to MAX_VIP_ENERGY, and claiming any other tier sets
        // MAX_ENERGY. On the next load the loaders derive the cap from tier 0's claimed flag.
        m_maxEnergy = (tier == 0) ? Settings.MAX_VIP_ENERGY : Settings.MAX_ENERGY;
        SaveGameManager.Instance.SaveInt(mVIPCLAIMED+tier, m_vipTierClaimed[tier], false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt(mVIPCLAIMED+tier, m_vipTierClaimed[tier], true);
			if (requiresSync)
			{
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), false);
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), true);
				UserDataManager.Instance.SaveAsync();
			}
		}

        // The extra attempt counts for the current day here. From the next day on, ResetDailyModes
        // adds it while tier 3 stays claimed.
        if (tier == 3)
        {
			//4 since Tier 4 already has 3 (originally 2 + 1 bought daily dungeon attempt)
            m_dailyDungeonAttemptsLeft++;
        }
    }
    #endregion

    #region REQUEST PANEL PROPERTIES
    public List<int[]> RewardsToCollect
    {
        get { return m_rewardToCollect; }
        // Replacing the list also updates m_numRewards, which DoSave uses as the number of entries
        // to write. A null value throws on Count.
        set { m_rewardToCollect = value; m_numRewards = value.Count; }
    }
    #endregion

    #region CARD + MORPH PANELS PROPERTIES
    #region COMMON MORPH	
    /// <summary>
    /// The setter writes at once, locally and, for signed-in players, online.
    /// </summary>
    public int NumFreeCommonMorph
    {
        get { return m_numFreeCommonMorph; }
		set
		{
			m_numFreeCommonMorph = value;
			SaveGameManager.Instance.SaveInt(mNUMCOMMONMORPH, m_numFreeCommonMorph, false);
			if(!UserDataManager.Instance.IsGuest())
				SaveGameManager.Instance.SaveInt(mNUMCOMMONMORPH, m_numFreeCommonMorph, true);
		}
    }
    #endregion

    #region RARE MORPH
    public int NumFreeRareMorph
    {
        get { return m_numFreeRareMorph; }
		set
		{
			// Only a decrease, that is a free rare morph being spent, restarts the 24-hour timer;
			// raising the count leaves the start time alone. The new start time is written locally
			// here and online below for signed-in players.
			if (value < m_numFreeRareMorph)
			{
				m_freeRareMorphStartTime = AWSAppDataManager.Instance.ServerTime();
				SaveGameManager.Instance.SaveString(mRAREMORPHSTART, m_freeRareMorphStartTime.ToString(), false);
			}
			m_numFreeRareMorph = value;
			SaveGameManager.Instance.SaveInt(mNUMRAREMORPH, m_numFreeRareMorph, false);
			if(!UserDataManager.Instance.IsGuest())
			{
				SaveGameManager.Instance.SaveString(mRAREMORPHSTART, m_freeRareMorphStartTime.ToString(), true);
				SaveGameManager.Instance.SaveInt(mNUMRAREMORPH, m_numFreeRareMorph, true);
			}
		}
    }

    public System.DateTime FreeRareMorphStartTime
    {
        get { return m_freeRareMorphStartTime; }
    }
    #endregion

    /// <summary>
    /// These collected-morph counters live in memory and are written by DoSave and the server save.
    /// </summary>
    public int NumCollectedCommonMorph
    {
        get { return m_numCollectedCommonMorph; }
        set { m_numCollectedCommonMorph = value; }
    }
    public int NumCollectedAirMorph
    {
        get { return m_numCollectedAirMorph; }
        set { m_numCollectedAirMorph = value; }
    }
    public int NumCollectedFireMorph
    {
        get { return m_numCollectedFireMorph; }
        set { m_numCollectedFireMorph = value; }
    }
    public int NumCollectedEarthMorph
    {
        get { return m_numCollectedEarthMorph; }
        set { m_numCollectedEarthMorph = value; }
    }
    public int NumCollectedWaterMorph
    {
        get { return m_numCollectedWaterMorph; }
        set { m_numCollectedWaterMorph = value; }
    }
    public int NumCollectedRareMorph
    {
        get { return m_numCollectedRareMorph; }
        set { m_numCollectedRareMorph = value; }
    }

    /// <summary>
    /// Restores one free rare morph only when none is left and more than 24 hours of server time
    /// have passed since m_freeRareMorphStartTime. One spent at 10:00 returns on a check after
    /// 10:00 the next day. DoLoad calls this once the count and start time are loaded.
    /// </summary>
    public void CheckFreeRareMorph() {
        //If not full yet and it's been 24h since last Rare Morph
        if (m_numFreeRareMorph < 1 && AWSAppDataManager.Instance.ServerTime() > m_freeRareMorphStartTime.AddHours(24))
        {
            m_numFreeRareMorph = 1;
			SaveGameManager.Instance.SaveInt(mNUMRAREMORPH, m_numFreeRareMorph, false);
			if(!UserDataManager.Instance.IsGuest())
			{
				SaveGameManager.Instance.SaveInt(mNUMRAREMORPH, m_numFreeRareMorph, true);
			}
        }
    }
    #endregion

	#region 	MEMORIES
	/// <summary>
	/// Gets the number of memories unlocked for a world
	/// </summary>
	/// <returns>The memory unlock number for the world's panel.</returns>
	/// <param name="world">World.</param>
	public int GetMemoryUnlocked(WorldElements world, DarkMemoryType darkMemType = DarkMemoryType.NONE)
	{
		// Dark memories use a slot per dark-memory type, at the world value plus the type. Other
		// worlds sit 2 past their enum value. All four memory methods and the save and load loops
		// must share this mapping.
		int result = (world == WorldElements.Dark) ? (int)world + (int)darkMemType : (int)world + 2;
		// For example, a non-Dark world with enum value 3 reads slot 5. Any index at or past
		// NumMemoryIDs throws.
		return m_memUnlock[result];
	}
	
	/// <summary>
	/// Gets the number of memories revealed for a world
	/// </summary>
	/// <returns>The memory reveal number for the world's panel.</returns>
	/// <param name="world">World.</param>
	public int GetMemoryRevealState(WorldElements world, DarkMemoryType darkMemType = DarkMemoryType.NONE)
	{
		int result = (world == WorldElements.Dark) ? (int)world + (int)darkMemType : (int)world + 2;
		return m_memRevealed[result];
	}
	
	public void UnlockMemory(WorldElements world, int panel, DarkMemoryType darkMemType = DarkMemoryType.NONE)
	{
		int result = (world == WorldElements.Dark) ? (int)world + (int)darkMemType : (int)world + 2;
		// The count only ever goes up, so unlocking an earlier panel again leaves the stored
		// maximum as it was.
		if (m_memUnlock[result] < panel)
		{
			m_memUnlock[result] = panel;
		}
	}
	
	public void RevealMemory(WorldElements world, int panel, DarkMemoryType darkMemType = DarkMemoryType.NONE)
	{
		int result = (world == WorldElements.Dark) ? (int)world + (int)darkMemType : (int)world + 2;
		if (m_memRevealed[result] < panel)
		{
			m_memRevealed[result] = panel;
		}
	}

	///Additionals
	public void RevealAllUnlockedMemories(WorldElements world, DarkMemoryType darkMemType = DarkMemoryType.NONE)
	{
		// Reveals the panels in order while they are within the unlocked count, and stops at the
		// first one past it. Because RevealMemory only raises the value, the result is the highest
		// panel index not above the unlocked count.
		for(int i = (int)MemoryPanels.MemoryPanel_First; i < (int)MemoryPanels.MemoryPanel_Max; i++)
		{
			if(i <= GetMemoryUnlocked(world, darkMemType))
			{
				RevealMemory(world, i, darkMemType);
			}
			else
			{
				break;
			}
		}
	}

	//Helper for scrolling
	public int GetLastUnlockedPanel(WorldElements world, DarkMemoryType darkMemType = DarkMemoryType.NONE)
	{
		// Sums the per-panel level counts in SceneSettings.MemoryPanelUnlockCount for each
		// unlocked panel. With counts 3, 4 and 5 and two panels unlocked, the result is 7; with
		// none unlocked it is 0.
		int lastLevelCleared = 0;
		int level = 0;
		int result = (world == WorldElements.Dark) ? (int)world + (int)darkMemType : (int)world + 2;
		//Count number of levels from 0 to unlocked panel count
		for(; level < GetMemoryUnlocked(world, darkMemType); level++)
		{
			lastLevelCleared += SceneSettings.MemoryPanelUnlockCount[result][level];
		}
		return lastLevelCleared;
	}

	public int GetLastUnrevealedPanel(WorldElements world, DarkMemoryType darkMemType = DarkMemoryType.NONE)
	{
		int lastLevelCleared = 0;
		// Returns 0 when every unlocked panel has been revealed; otherwise it returns the same sum
		// as GetLastUnlockedPanel.
		if(GetMemoryRevealState(world, darkMemType) != GetMemoryUnlocked(world, darkMemType))
		{
			int result = (world == WorldElements.Dark) ? (int)world + (int)darkMemType : (int)world + 2;
			//Count number of levels from 0 to unlocked panel count
			for(int level = 0; level < GetMemoryUnlocked(world, darkMemType); level++)
			{
				lastLevelCleared += SceneSettings.MemoryPanelUnlockCount[result][level];
			}
		}
		return lastLevelCleared;
	}
	
	public void ResetMemoryRevealState()
	{
		// A new array clears every reveal slot, the Dark ones included, and leaves unlock counts
		// alone. The base Save is then called with false.
		m_memRevealed = new int[NumMemoryIDs];
		Save(false);
	}
	#endregion

	#region ADS GACHA/ELEMATARIA/PREMIUM PROPERTIES
    //Gacha Triggered
    public int AdsFreeCommonGachaCount
    {
        // These ad counters go back to zero each new day in ResetDailyModes. DoSave writes them
        // locally, and the server save does not include them.
        get { return m_adsFreeCommonGachaCount; }
        set { m_adsFreeCommonGachaCount = value; }
    }

    public int AdsFreeUncommonGachaCount
    {
        get { return m_adsFreeUncommonGachaCount; }
        set { m_adsFreeUncommonGachaCount = value; }
    }

    public int AdsFreeRareGachaCount
    {
        get { return m_adsFreeRareGachaCount; }
        set { m_adsFreeRareGachaCount = value; }
    }

    //Energy regen
    public int AdsFreeEnergyRegenCount
    {
        get { return m_adsFreeEnergyRegenCount; }
        set { m_adsFreeEnergyRegenCount = value; }
    }

    //Elemateria Redeem
    public int AdsFreeElemateriaRedeemCount
    {
        get { return m_adsFreeElematariaRedeemCount; }
        set { m_adsFreeElematariaRedeemCount = value; }
    }

    //Premium Redeem
    public int AdsFreePremiumRedeemCount
    {
        get { return m_adsFreePremiumRedeemCount; }
        set { m_adsFreePremiumRedeemCount = value; }
    }
	#endregion

	#region TUTORIAL PROPERTIES
	/// <summary>
	/// The tutorial flags change only in memory. DoSave and the server save write them, and
	/// SyncTutorialFlags moves them along.
	/// </summary>
	public bool GachaTutorialAvailable
    {
        get { return (m_isGachaTutorialAvailable == 1) ? true : false; }
        set { m_isGachaTutorialAvailable = (value) ? 1 : 0; }
    }

    public bool TeamTutorialAvailable
    {
        get { return (m_isTeamTutorialAvailable == 1) ? true : false; }
        set { m_isTeamTutorialAvailable = (value) ? 1 : 0; }
    }

    public bool LevelUpTutorialAvailable
    {
        get { return (m_isLevelUpTutorialAvailable == 1) ? true : false; }
        set { m_isLevelUpTutorialAvailable = (value) ? 1 : 0; }
    }

    public bool EquipmentTutorialCleared
    {
        get { return (m_isEquipmentTutorialCleared == 1) ? true : false; }
        set { 
			m_isEquipmentTutorialCleared = (value) ? 1 : 0; }
    }

    public bool DotTutorialCleared
    {
        get { return (m_isDotTutorialCleared == 1) ? true : false; }
        set { 
			m_isDotTutorialCleared = (value) ? 1 : 0; }
    }


    public bool EvolveTutorialAvailable
    {
        get { return (m_isEvolveTutorialAvailable == 1) ? true : false; }
        set { m_isEvolveTutorialAvailable = (value) ? 1 : 0; }
    }

    public bool LeaderTutorialAvailable
    {
        get { return (m_isLeaderTutorialAvailable == 1) ? true : false; }
        set { m_isLeaderTutorialAvailable = (value) ? 1 : 0; }
    }

    public bool StageOneTutorialAvailable
    {
        get { return (m_isStageOneTutorialAvailable == 1) ? true : false; }
        set { m_isStageOneTutorialAvailable = (value) ? 1 : 0; }
    }

    public bool TutorialCompleting
    {
        get { return (m_isTutorialCompleting == 1) ? true : false; }
        set { m_isTutorialCompleting = (value) ? 1 : 0; }
    }

    public bool TutorialComplete
    {
        get { return (m_isTutorialCompleted == 1) ? true : false; }
        set { m_isTutorialCompleted = (value) ? 1 : 0; }
    }

    /// <summary>
    /// Derives tutorial progress from the current inventory and team. Each check can switch on the
    /// next flag, which a later check tests in the same call, so one call can clear several steps;
    /// the order gacha, team, level up, evolve, leader, stage one must stay. Once TutorialComplete
    /// is set, it returns at once; otherwise it ends by calling Save with false.
    /// </summary>
    public void SyncTutorialFlags()
    {
        //No need to sync if the user already reached the end of the tutorial
        if (TutorialComplete)
            return;

        //Special cases, only effects scene before SceneWorldMap is open
        if (GachaTutorialAvailable)
        {
            // A darklet with type ID 18 in the owned inventory ends the gacha step and opens the
            // team step.
            foreach (DarkletInstance item in (PlayerInventoryManager.Instance).List)
            {
                if (item.DarkletTypeID == 18) //NOC-Sephiallon
                {
                    GachaTutorialAvailable = false;
                    TeamTutorialAvailable = true;
                    break;
                }
            }
        }

        // This step checks the team list, not the inventory, for the same type ID.
        if (TeamTutorialAvailable)
        {
            foreach (DarkletInstance item in DarkletTeamManager.Instance.List)
            {
                if (item.DarkletTypeID == 18) //NOC-Sephiallon
                {
                    TeamTutorialAvailable = false;
                    LastClearedLevel = 1; //Aka Game Won
                    break;
                }
            }
        }

        // Any team member at its MaxLevel ends the level-up step. In this method, LastClearedLevel
        // values 1 and 2 serve as tutorial markers.
        if (LevelUpTutorialAvailable)
        {
            foreach (DarkletInstance item in DarkletTeamManager.Instance.List)
            {
                if (item.Level == item.MaxLevel)
                {
                    LevelUpTutorialAvailable = false;
                    LastClearedLevel = 2; //Aka Can't win
                    break;
                }
            }
        }

        // A team member with type ID 2 ends the evolve step and opens the leader step.
        if (EvolveTutorialAvailable)
        {
            foreach (DarkletInstance item in DarkletTeamManager.Instance.List)
            {
                if (item.DarkletTypeID == 2) //NOC-Kukuri
                {
                    EvolveTutorialAvailable = false;
                    LeaderTutorialAvailable = true;
                    break;
                }
            }
        }

        // The leader step ends only when the current leader has type ID 2. The stage one step then
        // opens and LastClearedLevel goes back to 0.
        if (LeaderTutorialAvailable)
        {
            //Assuming tutorial teams are formed correctly every time
            if (DarkletTeamManager.Instance.DarkletLeader.DarkletTypeID == 2)
            {
                LeaderTutorialAvailable = false;
                StageOneTutorialAvailable = true;
                LastClearedLevel = 0;
            }
        }

        //Refer to OnJumpButton() in GameManager
        if (StageOneTutorialAvailable && LastClearedLevel == 1)
        {
            // Stage one counts as done once LastClearedLevel is 1, which also ends the whole
            // tutorial.
            StageOneTutorialAvailable = false;
            TutorialCompleting = false;
            TutorialComplete = true;
        }

        Save(false);
    }
	#endregion

	#region ENERGY PROPERTIES
	/// <summary>
	/// Adds regular and gifted energy, so the result can be above MaxEnergy.
	/// </summary>
	public int EnergyLeft
    {
		get { return m_energyLeft + m_giftedEnergy; }
    }

    public int MaxEnergy
    {
        get { return m_maxEnergy; }
    }

    public System.DateTime RegenStartTime
    {
        get { return m_regenStartTime; }
    }

    public System.DateTime NextRegenTime
    {
        get { return m_nextRegenTime; }
    }

    public int NumChancesToPurchaseEnergy
    {
        get { return m_numChancesToPurchaseEnergy; }
    }

	//Takes into account the gifted energy (from Android app) when computing
	public bool SpendEnergy(int energy)
    {
		// Returns false and changes nothing when the combined total is short. Gifted energy is
		// used first: with 10 regular and 3 gifted, spending 5 takes all 3 gifted and 2 regular,
		// leaving 8 regular and 0 gifted.
		if(EnergyLeft < energy)
            return false;

        //Reset Regen Time to now if
        //1. Current Energy is max and 
        //2. The app's energy is not enough to cover this...
        if (EnergyLeft >= m_maxEnergy && (EnergyLeft - energy) < m_maxEnergy)
        {
            // The regen timer restarts only when this spend takes the total from at or above the
            // cap to below it; a player already below the cap keeps the running timer. With a cap
            // of 60 and a total of 62, spending 5 leaves 57, so regeneration starts now.
            m_regenStartTime = AWSAppDataManager.Instance.ServerTime();
            m_nextRegenTime = m_regenStartTime.AddMinutes(5);
			SaveGameManager.Instance.SaveString("RegenStartTime", m_regenStartTime.ToString(), false);
        }
		
		//Compute
		if(m_giftedEnergy >= energy)
		{
			m_giftedEnergy -= energy;
		}
		else if(m_giftedEnergy < energy && m_giftedEnergy != 0)
		{
			m_energyLeft = m_energyLeft - (energy - m_giftedEnergy);
			m_giftedEnergy = 0;
		}
		else if(m_giftedEnergy == 0)
		{
			m_energyLeft -= energy;
		}

        // Both pools are written locally and, for signed-in players, online; this method does not
        // call SaveAsync.
        SaveGameManager.Instance.SaveInt("EnergyLeft", m_energyLeft, false);
		SaveGameManager.Instance.SaveInt("GiftedEnergy", m_giftedEnergy, false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt("EnergyLeft", m_energyLeft, true);
			SaveGameManager.Instance.SaveInt("GiftedEnergy", m_giftedEnergy, true);
		}
        return true;
    }

    /// <summary>
    /// Add energy. Also reset Regen time to now if:
    /// 1. current energy is below max and
    /// 2. new energy is greater or equal to max
    /// </summary>
    /// <param name="energy">Amount of energy to add</param>
    public void AddEnergy(int energy)
    {
        // Regular energy is capped at m_maxEnergy, and anything above it is dropped. Below the
        // cap, the regen window moves forward one five-minute step.
        m_energyLeft += energy;
        if (m_energyLeft >= m_maxEnergy)
        {
            m_energyLeft = m_maxEnergy;
        }
        else
        {
            m_regenStartTime = m_nextRegenTime; //Time restarted to now //i.e. 4:20PM Start-> 4:25PM New = 4:20 PM New 
            m_nextRegenTime = m_nextRegenTime.AddMinutes(5);
        }
		
		SaveGameManager.Instance.SaveInt("EnergyLeft", m_energyLeft, false);
		SaveGameManager.Instance.SaveString("RegenStartTime", m_regenStartTime.ToString(), false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt("EnergyLeft", m_energyLeft, true);
			SaveGameManager.Instance.SaveString("RegenStartTime", m_regenStartTime.ToString(), true);
		}
    }
	
	//Takes into account the gifted energy (from Android app) when computing
	public void GiftEnergy(int amount, bool isCashShopPurchase = false, bool requiresSync = true)
    {
        // Gifted energy has no cap. A cash-shop gift also uses one of the day's purchase chances.
        m_giftedEnergy += amount;
		SaveGameManager.Instance.SaveInt("GiftedEnergy", m_giftedEnergy, false);

        if (isCashShopPurchase)
        {
            m_numChancesToPurchaseEnergy -= 1;
			SaveGameManager.Instance.SaveInt("EnergyPurchaseChances", m_numChancesToPurchaseEnergy, false);
		}
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt("GiftedEnergy", m_giftedEnergy, true);
			// The online chance count is written on every call by a signed-in player, whether or
			// not this was a purchase.
			SaveGameManager.Instance.SaveInt("EnergyPurchaseChances", m_numChancesToPurchaseEnergy, true);
			if (requiresSync)
			{
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), false);
				SaveGameManager.Instance.SaveString(mTIME, AWSAppDataManager.Instance.ServerTime().ToString(), true);
				UserDataManager.Instance.SaveAsync();
			}
		}
    }

    /// <summary>
    /// Refills the player's regen over time. Starts as soon as RefillEnergy() is called in OnLoad().
    /// Implements a kind of 'time travelling' that will always consider latest time
    /// </summary>
    public void RefillEnergy()
    {
		// Returns when regular energy is at the cap or the next regen time is still ahead.
		// Otherwise it counts each five-minute mark strictly before now. With the next regen at
		// 10:00 and server time 10:12, the marks 10:00, 10:05 and 10:10 pass: 3 energy is
		// restored, m_regenStartTime ends at 10:10 and m_nextRegenTime at 10:15. Gifted energy
		// plays no part in either check.
		if (m_energyLeft >= m_maxEnergy || m_nextRegenTime > AWSAppDataManager.Instance.ServerTime())
        {
            return;
        }

        int energyRestored = 0;
		// The test is strictly greater than zero, so a mark equal to the current time is left for
		// a later call.
		while (AWSAppDataManager.Instance.ServerTime() - m_nextRegenTime > System.TimeSpan.Zero)
        {
            energyRestored++;
            m_regenStartTime = m_nextRegenTime;
            m_nextRegenTime = m_nextRegenTime.AddMinutes(5);
        }

        m_energyLeft += energyRestored;
        // The timer keeps its advanced times even when the clamp drops restored energy.
        if (m_energyLeft > m_maxEnergy)
        {
            m_energyLeft = m_maxEnergy;
        }

        SaveGameManager.Instance.SaveInt("EnergyLeft", m_energyLeft, false);
        SaveGameManager.Instance.SaveString("RegenStartTime", m_regenStartTime.ToString(), false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt("EnergyLeft", m_energyLeft, true);
			SaveGameManager.Instance.SaveString("RegenStartTime", m_regenStartTime.ToString(), true);
		}
    }
    #endregion

    #region FIRST CLEAR REWARD PROPERTIES
    /// <summary>
    /// The reward flags in this and the next two regions change in memory and are written locally
    /// by DoSave.
    /// </summary>
    public bool HasFirstClearReward
    {
        get { return m_hasFirstClearReward == 1 ? true : false; }
        set { m_hasFirstClearReward = value ? 1 : 0; }
    }
    #endregion

    #region CROWN REWARD PROPERTIES
    public int NewCrownIncrement
    {
        get { return m_newCrownIncrement; }
        set { m_newCrownIncrement = value; }
    }
    #endregion

    #region CROWD ALL CLEAR PROPERTIES
    public bool HasAllCrownClearReward
    {
        get { return m_hasAllCrownClearReward == 1 ? true : false; }
        set { m_hasAllCrownClearReward = value ? 1 : 0; }
    }
    #endregion

    #region AWS ANNOUNCEMENT PROPERTIES
    /// <summary>
    /// Keyed by announcement ID. Signed-in players read the online flag and guests the local one; a
    /// missing key means the announcement is new.
    /// </summary>
    public bool IsNewAnnouncement(AWSAppDataManager.Announcements announcement)
    {
        return (SaveGameManager.Instance.LoadInt("AnnouncementSeen_"+announcement.ID, 0,(!UserDataManager.Instance.IsGuest())) == 0);
    }

    public void SetAnnouncementAsSeen(AWSAppDataManager.Announcements announcement)
    {
        // The local flag is always written, and signed-in players also get the online one.
        SaveGameManager.Instance.SaveInt("AnnouncementSeen_" + announcement.ID, 1, false);
        if(!UserDataManager.Instance.IsGuest())
            SaveGameManager.Instance.SaveInt("AnnouncementSeen_" + announcement.ID, 1, true);
    }
    #endregion

    #region DARKLET STAR COUNTER PROPERTIES
    public int DarkletStarCount
    {
        get { return m_darkletStarCount; }
    }

    /// <summary>
    /// Adds the star value DOTSettings gives for this darklet through the int overload below.
    /// </summary>
    public void IncrementDarkletStarCount(DarkletInstance darklet, bool requiresSync = true)
    {
        IncrementDarkletStarCount(DOTSettings.GetDarkletStarValue(darklet), requiresSync);
    }

    public void IncrementDarkletStarCount(int amount, bool requiresSync = true)
    {
        m_darkletStarCount += amount;
        SaveGameManager.Instance.SaveInt("DarkletStarCount", m_darkletStarCount, false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt("DarkletStarCount", m_darkletStarCount, true);
			if (requiresSync)
			{
				UserDataManager.Instance.SaveAsync();
			}
		}
    }

    /// <summary>
    /// Only raises the stored count to the inventory's total star value; a count already above it
    /// is kept. ResetDarkletStarCount instead sets the count to that total exactly.
    /// </summary>
    public void CorrectDarkletStarCount(bool requiresSync = true)
    {
        int totalStars = 0;
        foreach(DarkletInstance darklet in (PlayerInventoryManager.Instance).List)
        {
            totalStars += DOTSettings.GetDarkletStarValue(darklet);
        }
        if(m_darkletStarCount < totalStars)
        {
            m_darkletStarCount = totalStars;
            SaveGameManager.Instance.SaveInt("DarkletStarCount", m_darkletStarCount, false);
			if (!UserDataManager.Instance.IsGuest())
			{
				SaveGameManager.Instance.SaveInt("DarkletStarCount", m_darkletStarCount, true);
				if (requiresSync)
				{
					UserDataManager.Instance.SaveAsync();
				}
			}
		}
    }

    public void ResetDarkletStarCount(bool requiresSync = true)
    {
        m_darkletStarCount = 0;
        foreach(DarkletInstance darklet in (PlayerInventoryManager.Instance).List)
        {
            m_darkletStarCount += DOTSettings.GetDarkletStarValue(darklet);
        }
        SaveGameManager.Instance.SaveInt("DarkletStarCount", m_darkletStarCount, false);
		if (!UserDataManager.Instance.IsGuest())
		{
			SaveGameManager.Instance.SaveInt("DarkletStarCount", m_darkletStarCount, true);
			if (requiresSync)
			{
				UserDataManager.Instance.SaveAsync();
			}
		}
    }
    #endregion

    #region FIRST PURCHASE BUNDLE
    /// <summary>
    /// Each setter in this region writes at once, locally and, for signed-in players, online.
    /// </summary>
    public bool IsKingBundleSeen
    {
        get
        {
            return (m_isKingBundleSeen == 1)? true : false;
        }
        set
        {
            m_isKingBundleSeen = (value) ? 1 : 0;
            SaveGameManager.Instance.SaveInt("KingBundleSeen", m_isKingBundleSeen, false);
            if (!UserDataManager.Instance.IsGuest())
                SaveGameManager.Instance.SaveInt("KingBundleSeen", m_isKingBundleSeen, true);
        }
    }

	//Gems purchased before receipt has been validated
	public int NumPrePurchasedPremium
	{
		// The loaders use m_totalPremiums as the default when this key is missing, so the total
		// has to be loaded first.
		get{ return m_numPrePurchasedPremium; }
		set
		{
			m_numPrePurchasedPremium = value;
			SaveGameManager.Instance.SaveInt("PrePurchasePremiumCount", m_numPrePurchasedPremium, false);
			if(!UserDataManager.Instance.IsGuest())
				SaveGameManager.Instance.SaveInt("PrePurchasePremiumCount", m_numPrePurchasedPremium, true);
		}
	}

	//Says whether the player has recieved his/her King Pack
    public bool IsKingBundleRedeemed
    {
        get
        {
            return (m_isKingBundleRedeemed == 1) ? true : false;
        }
        // Setting this also stamps ServerSaveTimestamp in both stores and syncs at once for
        // signed-in players.
        set
        {
            m_isKingBundleRedeemed = (value) ? 1 : 0;
            SaveGameManager.Instance.SaveInt("KingBundleRedeemed", m_isKingBundleRedeemed, false);
			if (!UserDataManager.Instance.IsGuest())
			{
				SaveGameManager.Instance.SaveInt("KingBundleRedeemed", m_isKingBundleRedeemed, true);
                SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), false);
                SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), true);
                UserDataManager.Instance.SaveAsync();
            }
        }
    }
    #endregion

	/// <summary>
	/// Accepts a time within 5000 days, about 13.7 years, of now in either direction, so
	/// DateTime.MinValue and other far-off parse results fail. With overrideServerTime, or when
	/// server time is DateTime.MinValue, the eight-hour UTC fallback clock is used; the server load
	/// thread passes true.
	/// </summary>
	private bool IsDateTimeValid(DateTime dateTime, bool overrideServerTime = false)
	{
		DateTime now = overrideServerTime || AWSAppDataManager.Instance.ServerTime() == DateTime.MinValue ? DateTime.UtcNow.AddHours(8) : AWSAppDataManager.Instance.ServerTime();
		if(Mathf.Abs((float)(now - dateTime).TotalDays) > 5000)
		{
			Debug.Log("Invalid DateTime: " + dateTime);
			return false;
		}
		return true;
	}

    /// <summary>
    /// Rebuilds m_achievements. From the server it reads a string with one digit per level,
    /// character j being level j, and ignores characters past World_MaxLevelCount. From the local
    /// store it reads one AchievementCrown_ int per level, defaulting to 0.
    /// </summary>
    public void LoadAchievementCrowns(bool isLoadFromServer)
    {
        m_achievements = new List<int>((ManagerSettings.World_MaxLevelCount + 1));
        if(isLoadFromServer)
        {
            string tempCrownString = SaveGameManager.Instance.LoadString("AchievementCrowns", true);
            for(int j = 0; j < tempCrownString.Length; ++j)
            {
				int crownValue = 0;
                if (j < ManagerSettings.World_MaxLevelCount + 1 && int.TryParse(tempCrownString.Substring(j, 1), out crownValue))
                {
                    m_achievements.Add(crownValue);
                }
            }
        }
        else
        {
            for (int j = 0; j < (ManagerSettings.World_MaxLevelCount + 1); ++j)
            {
                m_achievements.Add(SaveGameManager.Instance.LoadInt("AchievementCrown_" + j, 0, false));
            }
        }
		//Handle separate saving since it's a new system
		if(!isLoadFromServer)
		{
			// A local AchievementCrowns string is the older storage form. Each digit is merged bit
			// by bit into that level's crowns, so crowns are only added, never removed, and the
			// string is then emptied so the merge does not repeat.
			string tempSeparateCrownString = SaveGameManager.Instance.LoadString("AchievementCrowns", false);
			if(!string.IsNullOrEmpty(tempSeparateCrownString))
			{
				bool foundSeparateCrown = false;
				for(int i = 0; i < tempSeparateCrownString.Length; ++i)
				{
					int tempCrownInt = 0;
					if(i < ManagerSettings.World_MaxLevelCount + 1 && int.TryParse(tempSeparateCrownString.Substring(i, 1), out tempCrownInt))
					{
						//Find existing int value
						bool[] crowns = GetAchievementCrowns(i);
						bool foundCrownToInclude = false;
						for (int j = 0; j < (int)Crowns.MAX; ++j)
						{
							if ((tempCrownInt >> (j)) % 2 == 1)
							{
								crowns[j] = true; //Save to that index then
								foundCrownToInclude = true;
								foundSeparateCrown = true;
							}
						}
						if(foundCrownToInclude)
						{
							SetAchievementCrowns(i, crowns);
							SaveGameManager.Instance.SaveInt("AchievementCrown_" + i, m_achievements[i], false);
						}
					}
				}
				//Reset old crown data
				SaveGameManager.Instance.SaveString("AchievementCrowns", string.Empty, false);
				if(foundSeparateCrown)
				{
					//Re-save to server
					StringBuilder tempCrownString = new StringBuilder(m_achievements.Count);
					for(int i = 0; i < m_achievements.Count; i++)
					{
						tempCrownString.Append(m_achievements[i].ToString());
					}
					SaveGameManager.Instance.SaveString("AchievementCrowns", tempCrownString.ToString(), true);
					UserDataManager.Instance.SaveAsync();
				}
			}
		}
    }

    /// <summary>
    /// Writes every persisted field to the local store, then starts the background server save when
    /// the player is signed in, the scene is not SceneMainMenu, and isSaveToServer is true. DoLoad
    /// calls this with the default true; OnLoadThreadFinished passes false so a finished server
    /// load does not start a save thread.
    /// </summary>
    protected override void DoSave(bool isSaveToServer = true) {
        // DoSave sets the flag and also stores key IsEncrypted as 1 further down.
        m_isEncrypted = true;

        //DEBUG: added save for premiums and energy in the case it does not push from Shop
		SaveGameManager.Instance.SaveInt(mGEMS, m_premium, false);
		SaveGameManager.Instance.SaveInt(mTOTALGEMS, m_totalPremiums, false);
        SaveGameManager.Instance.SaveInt(mGOLD, m_gold, false);
		
        SaveGameManager.Instance.SaveInt(mENERGYLEFT, m_energyLeft, false);
        SaveGameManager.Instance.SaveInt(mGIFTEDENERGY, m_giftedEnergy, false);
        SaveGameManager.Instance.SaveInt(mENERGYPURCHASEAVAIL, m_numChancesToPurchaseEnergy, false);
        SaveGameManager.Instance.SaveString(mREGENSTART, m_regenStartTime.ToString(), false);

        // Orb keys use the enum member names in enum order, so name i from Enum.GetNames must
        // belong to ElementOrbs value i.
        string[] enumOrbNames = System.Enum.GetNames(typeof(ItemSettings.ElementOrbs));
        for(int i = 0; i < (int)ItemSettings.ElementOrbs.TOTALTYPES; i++)
        {
            SaveGameManager.Instance.SaveInt(mORB + enumOrbNames[i], m_orbs[i], false);
        }
		for (int i = 0; i < m_firstPremiumPurchase.Length; i++)
		{
			SaveGameManager.Instance.SaveInt(mFIRSTPREMIUMPURCHASE+i, m_firstPremiumPurchase[i], false);
		}

        //SETTINGS
        //SOUND
        SaveGameManager.Instance.SaveInt(mSOUNDSETTINGBGM, m_audioBGM, false);
        SaveGameManager.Instance.SaveInt(mSOUNDSETTINGSFX, m_audioSFX, false);
        //LANGUAGE
        SaveGameManager.Instance.SaveInt(mLANGUAGESETTING, m_language, false);

        //Tutorials
        SaveGameManager.Instance.SaveInt(mGACHATUTAVAILABLE, m_isGachaTutorialAvailable, false);
        SaveGameManager.Instance.SaveInt(mTEAMTUTAVAILABLE, m_isTeamTutorialAvailable, false);
        SaveGameManager.Instance.SaveInt(mLEVELUPTUTAVAILABLE, m_isLevelUpTutorialAvailable, false);
        SaveGameManager.Instance.SaveInt(mEVOLVETUTAVAILABLE, m_isEvolveTutorialAvailable, false);
        SaveGameManager.Instance.SaveInt(mLEADERTUTAVAILABLE, m_isLeaderTutorialAvailable, false);
        SaveGameManager.Instance.SaveInt(mSTAGEONETUTAVAILABLE, m_isStageOneTutorialAvailable, false);
        SaveGameManager.Instance.SaveInt(mEQUIPMENTTUTAVAILABLE, m_isEquipmentTutorialCleared, false);
        // Stored as 1 on every save, which tells the loaders the equipment tutorial migration has
        // run.
        SaveGameManager.Instance.SaveInt(mEQUIPMENTTUTFLAGCHECK, 1, false);
        SaveGameManager.Instance.SaveInt(mDQTUTAVAILABLE, m_isDotTutorialCleared, false);
        SaveGameManager.Instance.SaveInt(mTUTORIALCOMPLETING, m_isTutorialCompleting, false);
        SaveGameManager.Instance.SaveInt(mTUTORIALCOMPLETED, m_isTutorialCompleted, false);

        //LOGIN BONUS
        SaveGameManager.Instance.SaveString(mLASTLOGIN, m_lastLogin.ToString(), false);
        SaveGameManager.Instance.SaveString(mLASTDAILYRESET, m_lastDailyReset.ToString(), false);
        SaveGameManager.Instance.SaveInt(mDAILYLOGINTIEREDREWARDDAY, m_currentLoginBonusTier, false);
        SaveGameManager.Instance.SaveInt(mDAILYLOGINTIEREDREWARDCYCLE, m_currentLoginBonusCycle, false);
        SaveGameManager.Instance.SaveInt(mHASERWARD, m_isLoginRewardAvail, false);
        SaveGameManager.Instance.SaveInt(mFIRSTCLEARREWARD, m_hasFirstClearReward, false);
        SaveGameManager.Instance.SaveInt(mNEWCROWNCOUNTER, m_newCrownIncrement, false);
        SaveGameManager.Instance.SaveInt(mALLCLEARREWARD, m_hasAllCrownClearReward, false);

        SaveGameManager.Instance.SaveInt(mLASTCLEAREDAT, m_lastClearedLevel, false);

        //Limit 10 Panels
        string[] enumWorldnames = System.Enum.GetNames(typeof(WorldElements));
        // Memory keys combine the world name and, for Dark, the dark-memory type name. Renaming
        // either enum would orphan existing saves.
        for (int i = 0; i < (int)WorldElements.Num_Elems; i++)
        {
            if (i == (int)WorldElements.Dark)
            {
                //Save the Map panel
                for (int map = (int)DarkMemoryType.PERSONAL; map <= (int)DarkMemoryType.ENDING; map++)
                {
                    // Dark's slots are indexed as its value plus memory type, and other worlds at
                    // their enum value plus 2. This matches GetMemoryUnlocked and must stay in
                    // step with DoLoad.
                    SaveGameManager.Instance.SaveInt(mNEWMEMORYID + enumWorldnames[i] + ((DarkMemoryType)map).ToString(), m_memUnlock[i + map], false);
                    SaveGameManager.Instance.SaveInt(mNEWMEMORYIDREVEALED + enumWorldnames[i] + ((DarkMemoryType)map).ToString(), m_memRevealed[i + map], false);
                }
            }
            else
            {
                // Non-Dark worlds use slot i + 2 and a key holding only the world name.
                SaveGameManager.Instance.SaveInt(mNEWMEMORYID + enumWorldnames[i], m_memUnlock[i + 2], false);
                SaveGameManager.Instance.SaveInt(mNEWMEMORYIDREVEALED + enumWorldnames[i], m_memRevealed[i + 2], false);
            }
        }

		//Power Bosses  
		SaveGameManager.Instance.SaveInt(mDAILYDUNGEONATTEMPTSLEFT, m_dailyDungeonAttemptsLeft, false);
		SaveGameManager.Instance.SaveInt(mPOWEREDBOSS, (int)m_currPowerBossElem, false);
		string[] enumPowerBossWorldnames = System.Enum.GetNames(typeof(WorldElements));
		// Covers Dark up to, but not including, the last value before Num_Elems; DoLoad and both
		// server functions use the same bounds.
		for (int i = (int)WorldElements.Dark; i < (int)WorldElements.Num_Elems - 1; i++)
		{
			SaveGameManager.Instance.SaveInt(mPOWEREDBOSSLEVELS + enumPowerBossWorldnames[i], m_powerBossLevels[i], false);
		}
		
		SaveGameManager.Instance.SaveInt(mPOWEREBOSSTRIES, m_powerBossTries, false);
		SaveGameManager.Instance.SaveInt(mPOWEREDBOSSLOCKED, m_powerBossLocked, false);
		// The float field goes through SaveFloat.
		SaveGameManager.Instance.SaveFloat(mPOWEREDBOSSPROGRESS, m_powerBossProgress, false);
		SaveGameManager.Instance.SaveInt (mPOWEREDBOSSCLEARED, m_poweredBossCleared, false);

        //Card + Memory Panels
		SaveGameManager.Instance.SaveInt(mNUMCOMMON, m_numCollectedCommonMorph, false);
		SaveGameManager.Instance.SaveInt(mNUMAIR, m_numCollectedAirMorph, false);
		SaveGameManager.Instance.SaveInt(mNUMFIRE, m_numCollectedFireMorph, false);
		SaveGameManager.Instance.SaveInt(mNUMEARTH, m_numCollectedEarthMorph, false);
		SaveGameManager.Instance.SaveInt(mNUMWATER, m_numCollectedWaterMorph, false);
		SaveGameManager.Instance.SaveInt(mNUMRARE, m_numCollectedRareMorph, false);

        //Request Panel
        for (int i = 0; i < m_numRewards; i++)
        {
            // Writes the first m_numRewards entries. Keys left over from an earlier, longer list
            // stay in the store, but NumRewards bounds what DoLoad reads.
            SaveGameManager.Instance.SaveInt(mREWARDTYPE + i, m_rewardToCollect[i][(int)RewardArrayIndices.TYPE], false);
            SaveGameManager.Instance.SaveInt(mREWARDCOUNT + i, m_rewardToCollect[i][(int)RewardArrayIndices.QUANTITY], false);
        }
        SaveGameManager.Instance.SaveInt(mNUMREWARDS, m_numRewards, false);

        //Achievements
        for (int i = 0; i < m_achievements.Count; i++)
        {
            SaveGameManager.Instance.SaveInt("AchievementCrown_" + i, m_achievements[i], false);
        }

        //Ads Redeem
		SaveGameManager.Instance.SaveInt(mADSFREECOMGACHA, m_adsFreeCommonGachaCount, false);
		SaveGameManager.Instance.SaveInt(mADSFREEUNCGACHA, m_adsFreeUncommonGachaCount, false);
		SaveGameManager.Instance.SaveInt(mADSFREERAREGACHA, m_adsFreeRareGachaCount, false);
		SaveGameManager.Instance.SaveInt(mADSFREEENERGYREGEN, m_adsFreeEnergyRegenCount, false);		
        SaveGameManager.Instance.SaveInt(mADSFREEELEMATARIA, m_adsFreeElematariaRedeemCount, false);
        SaveGameManager.Instance.SaveInt(mADSFREEPREMIUM, m_adsFreePremiumRedeemCount, false);

		SaveGameManager.Instance.SaveInt(mNEWMEMORYAVAIL, m_isNewMemoryNowAvailable, false);
		SaveGameManager.Instance.SaveInt(mPOWEREDBOSSAVAIL, m_isPoweredBossNowAvailable, false);
		SaveGameManager.Instance.SaveInt(mCORELOOTRUNAVAIL, m_isCoreLootRunNowAvailable, false);
		SaveGameManager.Instance.SaveInt(mORBLOOTRUNAVAIL, m_isOrbLootRunNowAvailable, false);
		SaveGameManager.Instance.SaveInt(mXPDARKLETLOOTRUNAVAIL, m_isXpDarkletLootRunNowAvailable, false);

        SaveGameManager.Instance.SaveInt(mLASTBOSSKILLED, m_lastBossDefeated, false);
        SaveGameManager.Instance.SaveInt(mRATINGSPROMPTSEEN, m_hasRatingPromptShown, false);
        SaveGameManager.Instance.SaveInt(mLOSSCOUNTER, m_lossCounter, false);

        //Leaderboards & Google Play Social
        SaveGameManager.Instance.SaveInt("IsGPGSEnabled", 1, false); // Obsolete: 1 everytime

        // Checks if saving is encrypted. This is non-importance to local data save.
        SaveGameManager.Instance.SaveInt(mISENCRYPTED, 1, false);

        //VIP
        for (int i = 0; i < NumVipTiers; i++)
        {
            // VIP tiers are written again here, alongside the immediate writes in UnlockVIPTier
            // and ClaimVipReward.
            SaveGameManager.Instance.SaveInt(mVIPCLAIMED+i, m_vipTierClaimed[i], false);
            SaveGameManager.Instance.SaveInt(mVIPUNLOCKED+i, m_vipTierUnlocked[i], false);
        }

        //Card + Memory Panels
        SaveGameManager.Instance.SaveInt(mNUMCOMMONMORPH, m_numFreeCommonMorph, false);
        SaveGameManager.Instance.SaveString(mRAREMORPHSTART, m_freeRareMorphStartTime.ToString(), false);
        SaveGameManager.Instance.SaveInt(mNUMRAREMORPH, m_numFreeRareMorph, false);

		//Lucky Wheel
		for(int i = 0; i < ItemSettings.LuckyWheelNumRewardSlots; i++)
		{
			// Saves the collected flag of each slot; the reward list itself is written by
			// SaveLuckyWheelRewardList, not here.
			SaveGameManager.Instance.SaveInt(mLUCKYWHEELCOLLECTEDREWARDLIST + i, m_luckyWheelCollectedRewards[i], false);
		}
		SaveGameManager.Instance.SaveInt(mLUCKYWHEELREGULARROLLSTAKEN, m_luckyWheelNumRegularRollsTaken, false);
		SaveGameManager.Instance.SaveInt(mLUCKYWHEELADSROLLSTAKEN, LuckyWheelNumAdsRollsTaken, false);
		SaveGameManager.Instance.SaveString(mLUCKYWHEELRESET, m_luckyWheelNextReset.ToString(), false);

        // The star count is written locally here and online by the server save.
        SaveGameManager.Instance.SaveInt(mSTARCOUNT, m_darkletStarCount, false);

        SaveGameManager.Instance.SaveInt(mPREPURCHASEPREMIUMAMT, m_numPrePurchasedPremium, false);
        SaveGameManager.Instance.SaveInt(mREDEEMKINGBUNDLE, m_isKingBundleRedeemed, false);
        SaveGameManager.Instance.SaveInt(mSHOWKINGBUNDLEPOPUP, m_isKingBundleSeen, false);

		//Don't start thread when app is closing in newer phones.
		if(!UserDataManager.Instance.IsGuest() && SceneManager.Instance.SceneName != "SceneMainMenu" && isSaveToServer)
        {
            // In SceneMainMenu the thread is not started, so the online copy waits for a later
            // save that meets all three conditions.
            StartServerSaveThread();
        }
    }

	/// <summary>
	/// Reads the local store into the fields in an order where later values depend on earlier ones:
	/// tutorial flags before the equipment migration, VIP before the energy cap, the cap before
	/// RefillEnergy, m_totalPremiums before the pre-purchase default. Then it either writes back
	/// and settles the inventories, or, when isLoadFromServer, starts the server load thread, which
	/// overwrites many fields afterwards.
	/// </summary>
	protected override void DoLoad(bool isLoadFromServer, bool initInventory)
    {
        // Only a stored 1 counts as encrypted.
        m_isEncrypted = SaveGameManager.Instance.LoadInt(mISENCRYPTED, 0, false) == 1 ? true : false;
        
        // Loaded early because the equipment tutorial migration below reads it.
        m_lastClearedLevel = SaveGameManager.Instance.LoadInt(mLASTCLEAREDAT, 0, false);

        // The current field values serve as defaults, so a fresh profile keeps the constructor's
        // sound on and English.
        m_audioBGM = SaveGameManager.Instance.LoadInt(mSOUNDSETTINGBGM, m_audioBGM, false);
        m_audioSFX = SaveGameManager.Instance.LoadInt(mSOUNDSETTINGSFX, m_audioSFX, false);
        m_language = SaveGameManager.Instance.LoadInt(mLANGUAGESETTING, m_language, false);
        m_isGachaTutorialAvailable = SaveGameManager.Instance.LoadInt(mGACHATUTAVAILABLE, 0, false);
        m_isTeamTutorialAvailable = SaveGameManager.Instance.LoadInt(mTEAMTUTAVAILABLE, 0, false);
        m_isLevelUpTutorialAvailable = SaveGameManager.Instance.LoadInt(mLEVELUPTUTAVAILABLE, 0, false);
        m_isEvolveTutorialAvailable = SaveGameManager.Instance.LoadInt(mEVOLVETUTAVAILABLE, 0, false);
        m_isLeaderTutorialAvailable = SaveGameManager.Instance.LoadInt(mLEADERTUTAVAILABLE, 0, false);
        m_isStageOneTutorialAvailable = SaveGameManager.Instance.LoadInt(mSTAGEONETUTAVAILABLE, 0, false);
        m_isTutorialCompleting = SaveGameManager.Instance.LoadInt(mTUTORIALCOMPLETING, 0, false);
        m_isTutorialCompleted = SaveGameManager.Instance.LoadInt(mTUTORIALCOMPLETED, 0, false);

        //Check for Equipment Tutorial Completion depending on Game Completion, Tutorial Completion is not even enough, start Stage 1 is enough
        //This is relevant to players who are already done with the tutorial
        if (SaveGameManager.Instance.LoadInt(mEQUIPMENTTUTFLAGCHECK, 0, false) == 0)
        {
            // This runs only for saves made before the flag check key existed. A player who has
            // reached any of these tutorial stages, or cleared beyond level 1, gets the equipment
            // tutorial marked as cleared; otherwise the stored value is used.
            if (m_isTutorialCompleted == 1 || m_isTutorialCompleting == 1 || m_isStageOneTutorialAvailable == 1 || m_lastClearedLevel > 1)
                m_isEquipmentTutorialCleared = 1;
            else
                m_isEquipmentTutorialCleared = SaveGameManager.Instance.LoadInt(mEQUIPMENTTUTAVAILABLE, 0, false);
        }
        else
        {
            m_isEquipmentTutorialCleared = SaveGameManager.Instance.LoadInt(mEQUIPMENTTUTAVAILABLE, 0, false);		//Load the actual value here
        }
        m_isDotTutorialCleared = SaveGameManager.Instance.LoadInt(mDQTUTAVAILABLE, 0, false);		//Load the actual value here
		
		m_premium = SaveGameManager.Instance.LoadInt(mGEMS, false);
		m_totalPremiums = SaveGameManager.Instance.LoadInt(mTOTALGEMS, false);
        m_gold = SaveGameManager.Instance.LoadInt(mGOLD, false);

        m_hasFirstClearReward = SaveGameManager.Instance.LoadInt(mFIRSTCLEARREWARD, 0, false);
        m_newCrownIncrement = SaveGameManager.Instance.LoadInt(mNEWCROWNCOUNTER, 0, false);
        m_hasAllCrownClearReward = SaveGameManager.Instance.LoadInt(mALLCLEARREWARD, 0, false);
        
		// The array length comes from the constructor, so one key is read per entry of
		// PremiumPurchaseNumbers.
		for (int i = 0; i < m_firstPremiumPurchase.Length; i++)
		{
			m_firstPremiumPurchase[i] = SaveGameManager.Instance.LoadInt(mFIRSTPREMIUMPURCHASE+i, 0, false);
		}
		
		DateTime tempTime;
		// A login time that does not parse or is out of range is replaced by the current server
		// time, so CheckDailyLoginReward will not count a new day until the next date.
		if(DateTime.TryParse(SaveGameManager.Instance.LoadString(mLASTLOGIN, false), out tempTime))
		{
			if(IsDateTimeValid(tempTime))
			{
				m_lastLogin = tempTime;
			}
			else
			{
				//Use serverTime
				m_lastLogin = AWSAppDataManager.Instance.ServerTime();
			}
		}
		else
		{
			m_lastLogin = AWSAppDataManager.Instance.ServerTime();
		}
		if(DateTime.TryParse(SaveGameManager.Instance.LoadString(mLASTDAILYRESET, false), out tempTime))
		{
			if(IsDateTimeValid(tempTime))
			{
				// Date keeps m_lastDailyReset at midnight, as GetTimeSpanToDailyReset expects.
				m_lastDailyReset = tempTime.Date;
			}
			else
			{
				//Use serverTime
				//Reset to midnight due to other daily events
				m_lastDailyReset = AWSAppDataManager.Instance.ServerTime().Date;
			}
		}
		else
		{
			m_lastDailyReset = AWSAppDataManager.Instance.ServerTime().Date;
		}
		
        // -1 when missing, so the first daily increment reaches tier 0.
        m_currentLoginBonusTier = SaveGameManager.Instance.LoadInt(mDAILYLOGINTIEREDREWARDDAY, -1, false);	//Player already has existing rewards
        m_currentLoginBonusCycle = SaveGameManager.Instance.LoadInt(mDAILYLOGINTIEREDREWARDCYCLE, 0, false);
        m_isLoginRewardAvail = SaveGameManager.Instance.LoadInt(mHASERWARD, 0, false);

        //Load the unlocked panel for each world
        string[] enumWorldnames = System.Enum.GetNames(typeof(WorldElements));
        // Uses the same slot mapping as DoSave and GetMemoryUnlocked.
        for (int i = 0; i < (int)WorldElements.Num_Elems; i++)
        {
            if (i == (int)WorldElements.Dark)
            {
                for (int map = (int)DarkMemoryType.PERSONAL; map <= (int)DarkMemoryType.ENDING; map++)
                {
                    m_memUnlock[i + map] = SaveGameManager.Instance.LoadInt(mNEWMEMORYID + enumWorldnames[i] + ((DarkMemoryType)map).ToString(), 0, false);
                    m_memRevealed[i + map] = SaveGameManager.Instance.LoadInt(mNEWMEMORYIDREVEALED + enumWorldnames[i] + ((DarkMemoryType)map).ToString(), 0, false);
                }
            }
            else
            {
                m_memUnlock[i+2] = SaveGameManager.Instance.LoadInt(mNEWMEMORYID+enumWorldnames[i], 0, false);
                m_memRevealed[i + 2] = SaveGameManager.Instance.LoadInt(mNEWMEMORYIDREVEALED+enumWorldnames[i], 0, false);
            }
        }

        string[] enumOrbNames = System.Enum.GetNames(typeof(ItemSettings.ElementOrbs));
        for (int i = 0; i < (int)ItemSettings.ElementOrbs.TOTALTYPES; i++)
        {
            m_orbs[i] = SaveGameManager.Instance.LoadInt(mORB + enumOrbNames[i], 0, false);
        }

        //VIP
        for (int i = 0; i < NumVipTiers; i++)
        {
            // VIP state is read before the energy cap below, which depends on tier 0.
            m_vipTierClaimed[i] = SaveGameManager.Instance.LoadInt(mVIPCLAIMED+i, 0, false);
            m_vipTierUnlocked[i] = SaveGameManager.Instance.LoadInt(mVIPUNLOCKED+i, 0, false);
        }
        //Energy start
        //Moved in case VIP0 was already claimed
        m_maxEnergy = (IsVipTierClaimed(0)) ? Settings.MAX_VIP_ENERGY : Settings.MAX_ENERGY;

        // A missing key starts the player at 100 energy, whatever the cap.
        m_energyLeft = SaveGameManager.Instance.LoadInt(mENERGYLEFT, 100, false);	//Default is 100, unless already existing in their playthrough
        m_giftedEnergy = SaveGameManager.Instance.LoadInt(mGIFTEDENERGY, 0, false);	//Default is 0
        m_numChancesToPurchaseEnergy = SaveGameManager.Instance.LoadInt(mENERGYPURCHASEAVAIL, 3, false);		//3 per day
        // A valid stored start rebuilds the five-minute schedule and refills the energy earned
        // while away. A missing or invalid one starts the schedule now without a refill.
        if(DateTime.TryParse(SaveGameManager.Instance.LoadString(mREGENSTART, false), out tempTime))
		{
			if(IsDateTimeValid(tempTime))
			{
				m_regenStartTime = tempTime;
				m_nextRegenTime = m_regenStartTime.AddMinutes(5);

				// Runs after m_maxEnergy is set, since both its early return and its clamp use the
				// cap.
				RefillEnergy();
			}
			else
			{
				m_regenStartTime = AWSAppDataManager.Instance.ServerTime();
				m_nextRegenTime = AWSAppDataManager.Instance.ServerTime();
			}
		}
		else
		{
			m_regenStartTime = AWSAppDataManager.Instance.ServerTime();
			m_nextRegenTime = AWSAppDataManager.Instance.ServerTime();
		}
		//Energy end

		//Power Boss start
        m_dailyDungeonAttemptsLeft = SaveGameManager.Instance.LoadInt(mDAILYDUNGEONATTEMPTSLEFT, DailyDungeonSettings.MaxDailyDungeonAttempts, false);
        // A missing key gives -1 cast to WorldElements.
        m_currPowerBossElem = (WorldElements)SaveGameManager.Instance.LoadInt(mPOWEREDBOSS, -1, false);

        string[] enumPowerBossWorldnames = System.Enum.GetNames(typeof(WorldElements));
        // Tutorial, the last WorldElements value before Num_Elems, is not given a power boss level. This
        // range must match DoSave and the server save and load.
        for (int i = (int)WorldElements.Dark; i < (int)WorldElements.Num_Elems - 1; i++)
        {
            // Missing levels default to 1.
            m_powerBossLevels[i] = SaveGameManager.Instance.LoadInt (mPOWEREDBOSSLEVELS+enumPowerBossWorldnames[i], 1, false);
		}
		m_powerBossTries = SaveGameManager.Instance.LoadInt(mPOWEREBOSSTRIES, 1, false);			//1 per day
        m_powerBossLocked = SaveGameManager.Instance.LoadInt(mPOWEREDBOSSLOCKED, 0, false); //Unlocked by default
        m_powerBossProgress = SaveGameManager.Instance.LoadFloat(mPOWEREDBOSSPROGRESS, 0, false);
		m_poweredBossCleared = SaveGameManager.Instance.LoadInt (mPOWEREDBOSSCLEARED, -1, false);
		//Power Boss end

		m_numFreeCommonMorph = SaveGameManager.Instance.LoadInt(mNUMCOMMONMORPH, ItemSettings.MaxFreeCommonMorphs, false); //Count of 3
        // Read before CheckFreeRareMorph at the end of this method uses it.
        m_numFreeRareMorph = SaveGameManager.Instance.LoadInt(mNUMRAREMORPH, ItemSettings.MaxFreeRareMorphs, false); //Count of 1
        if(DateTime.TryParse(SaveGameManager.Instance.LoadString(mRAREMORPHSTART, false), out tempTime))
		{
			if(IsDateTimeValid(tempTime))
			{
				m_freeRareMorphStartTime = tempTime;
			}
			else
			{
			//Resets to serverTime
			m_freeRareMorphStartTime = AWSAppDataManager.Instance.ServerTime();
			}
		}
		else
		{
			//Resets to serverTime
			m_freeRareMorphStartTime = AWSAppDataManager.Instance.ServerTime();
		}
        m_numCollectedCommonMorph = SaveGameManager.Instance.LoadInt(mNUMCOMMON, 0, false);
		m_numCollectedAirMorph = SaveGameManager.Instance.LoadInt(mNUMAIR, 0, false);
		m_numCollectedFireMorph = SaveGameManager.Instance.LoadInt(mNUMFIRE, 0, false);
		m_numCollectedEarthMorph = SaveGameManager.Instance.LoadInt(mNUMEARTH, 0, false);
		m_numCollectedWaterMorph = SaveGameManager.Instance.LoadInt(mNUMWATER, 0, false);
		m_numCollectedRareMorph = SaveGameManager.Instance.LoadInt(mNUMRARE, 0, false);
		
		// Entries are appended to m_rewardToCollect without clearing it first.
		m_numRewards = SaveGameManager.Instance.LoadInt(mNUMREWARDS, 0, false);
        for (int i = 0; i < m_numRewards; i++)
        {
            int type = SaveGameManager.Instance.LoadInt(mREWARDTYPE + i, false);
            int quantity = SaveGameManager.Instance.LoadInt(mREWARDCOUNT + i, false);

            int[] reward = new int[] { type, quantity };
            m_rewardToCollect.Add(reward);
        }

        //Ads Redeem counts
		m_adsFreeCommonGachaCount = SaveGameManager.Instance.LoadInt(mADSFREECOMGACHA, 0, false);
		m_adsFreeUncommonGachaCount = SaveGameManager.Instance.LoadInt(mADSFREEUNCGACHA, 0, false);
		m_adsFreeRareGachaCount = SaveGameManager.Instance.LoadInt(mADSFREERAREGACHA, 0, false);
		m_adsFreeEnergyRegenCount = SaveGameManager.Instance.LoadInt(mADSFREEENERGYREGEN, 0, false);
        m_adsFreeElematariaRedeemCount = SaveGameManager.Instance.LoadInt(mADSFREEELEMATARIA, 0, false);
        m_adsFreePremiumRedeemCount = SaveGameManager.Instance.LoadInt(mADSFREEPREMIUM, 0, false);

		m_isDoubeTapEnabled = SaveGameManager.Instance.LoadInt(mDOUBLETAPENABLED, 0, false);

        m_requiresDownloadPrompt = SaveGameManager.Instance.LoadInt(mRQSURVEYDL, 0, false);

		m_isNewMemoryNowAvailable = SaveGameManager.Instance.LoadInt(mNEWMEMORYAVAIL, 0, false);
		m_isPoweredBossNowAvailable = SaveGameManager.Instance.LoadInt(mPOWEREDBOSSAVAIL, 0, false);
		m_isCoreLootRunNowAvailable = SaveGameManager.Instance.LoadInt(mCORELOOTRUNAVAIL, 0, false);
		m_isOrbLootRunNowAvailable = SaveGameManager.Instance.LoadInt(mORBLOOTRUNAVAIL, 0, false);
		m_isXpDarkletLootRunNowAvailable = SaveGameManager.Instance.LoadInt(mXPDARKLETLOOTRUNAVAIL, 0, false);

		//Boss Fights
		m_lastBossDefeated = SaveGameManager.Instance.LoadInt(mLASTBOSSKILLED, 0, false);

		//Rating Prompt
		m_hasRatingPromptShown = SaveGameManager.Instance.LoadInt(mRATINGSPROMPTSEEN, 0, false);

        m_lossCounter = SaveGameManager.Instance.LoadInt(mLOSSCOUNTER, 0, false);

        //Lucky Wheel loading should happen here and when on server load
        for(int i = 0; i < ItemSettings.LuckyWheelNumRewardSlots; i++)
        {
            m_luckyWheelCollectedRewards[i] = SaveGameManager.Instance.LoadInt(mLUCKYWHEELCOLLECTEDREWARDLIST + i, 0, false);
        }
        m_luckyWheelNumRegularRollsTaken = SaveGameManager.Instance.LoadInt(mLUCKYWHEELREGULARROLLSTAKEN, 0, false);
        m_luckyWheelNumAdsRollsTaken = SaveGameManager.Instance.LoadInt(mLUCKYWHEELADSROLLSTAKEN, 0, false);
        // A missing or invalid reset time leaves the previous value, which in a new instance is
        // default(DateTime). The check below then treats it as passed.
        if(DateTime.TryParse(SaveGameManager.Instance.LoadString(mLUCKYWHEELRESET, false), out tempTime) && IsDateTimeValid(tempTime))
		{
			m_luckyWheelNextReset = tempTime;
		}
        //Failsafe
        System.DateTime currDateTime = AWSAppDataManager.Instance.ServerTime() == System.DateTime.MinValue ? System.DateTime.UtcNow.AddHours(8) : AWSAppDataManager.Instance.ServerTime();
        // Once the reset time has passed, both roll counters return to zero and the next reset is
        // computed.
        if(currDateTime > m_luckyWheelNextReset)
		{
			m_luckyWheelNumRegularRollsTaken = 0;
			m_luckyWheelNumAdsRollsTaken = 0;
			m_luckyWheelNextReset = GetNextLuckyWheelReset();
		}

		//Additionals
        m_darkletStarCount = SaveGameManager.Instance.LoadInt("DarkletStarCount", false);

		//Do this first before the popup is sent
        //Only to adjust amts to be redeemed in MainMenu
        m_numPrePurchasedPremium = SaveGameManager.Instance.LoadInt(mPREPURCHASEPREMIUMAMT, m_totalPremiums, false);
        // Redemption and popup flags come from the local store here; the server load reads the
        // online ones later.
        m_isKingBundleRedeemed = SaveGameManager.Instance.LoadInt(mREDEEMKINGBUNDLE, 0, false);
        m_isKingBundleSeen = SaveGameManager.Instance.LoadInt(mSHOWKINGBUNDLEPOPUP, 0, false);

        // Restores the saved rewards from the local store when both strings are valid; otherwise
        // ItemSettings keeps its current rewards.
        LoadLuckyWheelReward(false);	//Loads reward if present (generated on configuration)
        // Besides loading, this merges any older local crown string, which can start an online
        // sync.
        LoadAchievementCrowns(false);
        // Runs after the rare morph count and start time are loaded.
        CheckFreeRareMorph();

        // A local load writes everything back through DoSave, which can also start the server save
        // thread.
        if (!isLoadFromServer)
        {
            DoSave();   // Will do same thing as before

			DateTime lastSaveTime;
            // A signed-in player whose online copy has no parsable ServerSaveTimestamp, or a
            // ServerSaveID of 0, is treated as having no server save. Inventories then load from
            // local storage, the load is reported finished, and a server save starts to fill the
            // online copy. StartServerSaveThread returns early if DoSave above already started
            // one.
            if (!UserDataManager.Instance.IsGuest() && (!DateTime.TryParse(SaveGameManager.Instance.LoadString("ServerSaveTimestamp", true), out lastSaveTime) || SaveGameManager.Instance.LoadInt("ServerSaveID", true) == 0))
            {
                UserDataManager.Instance.ServerSaveDataLoaded();
                EquipmentManager.Instance.LoadInventory();
                PlayerInventoryManager.Instance.LoadInventory();
                StartServerSaveThread();
            }
            else if(initInventory)
            {
                // Signed-in players check their local inventories and guests load them; in both
                // cases ServerSaveDataLoaded is signalled afterwards.
                if (!UserDataManager.Instance.IsGuest())
                {
                    if (UnityEngine.Debug.isDebugBuild) Debug.Log("Check local");
                    EquipmentManager.Instance.CheckInventory();
                    PlayerInventoryManager.Instance.CheckInventory();
                }
                else
                {
                    EquipmentManager.Instance.LoadInventory();
                    PlayerInventoryManager.Instance.LoadInventory();
                }
                UserDataManager.Instance.ServerSaveDataLoaded();
            }
         }
        else
        {
            // The thread reads the online store, and OnLoadThreadFinished completes the load on
            // the main thread.
            StartServerLoadThread();	//Loads everything else
        }
    }

    #region SERVER SAVE

	#region THREAD CONTROL
	/// <summary>
	/// Shared by the worker and the main thread, and accessed only through IsThreadBusy under
	/// m_Handle.
	/// </summary>
	private bool m_isBusy;
	/// <summary>
	/// Holds the most recent worker, save or load; AbortThread acts on this one.
	/// </summary>
	private Thread m_Thread;
	/// <summary>
	/// Lock object used only for m_isBusy.
	/// </summary>
	private object m_Handle = new object();

	public bool IsThreadBusy
	{
		get
		{
			bool isBusy = false;
			// Locking on every read and write makes each change to the flag visible on both
			// threads.
			lock (m_Handle)
			{
				isBusy = m_isBusy;
			}
			return isBusy;
		}
		set
		{
			lock (m_Handle)
			{
				m_isBusy = value;
			}
		}
	}
	
	/// <summary>
	/// Once the flag is cleared, the UpdateSaveThread or UpdateLoadThread call that aborted runs
	/// its finishing step straight away.
	/// </summary>
	public void AbortThread()
	{
        m_Thread.Abort();
        IsThreadBusy = false;
    }
    #endregion

    /// <summary>
    /// Lets only one worker save at a time: while the busy flag is set it returns without saving.
    /// Otherwise it stamps ServerSaveTimestamp in both stores, writes the ServerSaveID online, runs
    /// the inventory and field uploads on a new thread, and waits for them from a coroutine on
    /// DDAssetBundleManager's instance.
    /// </summary>
    public void StartServerSaveThread()
    {
        if (IsThreadBusy)
        {
            if (UnityEngine.Debug.isDebugBuild) Debug.Log("Save thread is busy");
            return; //So that it doesn't corrupt other saving
        }

        if (UnityEngine.Debug.isDebugBuild) Debug.Log("Writing save data to server");

        // The flag is set before the thread starts, so a second call in the same frame already
        // finds it busy.
        IsThreadBusy = true; //Don't allow overlapping of save thread. We use this as an opportunity to reset server save timestamp when saving implicitly

        SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), false);
		SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), true);
		// The getter creates and stores a local ID first if none exists.
		SaveGameManager.Instance.SaveInt("ServerSaveID", ServerSaveID, true);

        m_Thread = new Thread(RunServerSaveThread);
        m_Thread.Start();
        // WaitUntil polls UpdateSaveThread once per frame on the main thread, so
        // OnSaveThreadFinished runs there and not on the worker.
        DDAssetBundleManager.Instance.StartCoroutine(WaitForSaveThread());
    }

    // Split this function AFTER the thread has been started because it will cause a Runtime exception if initialized within separate thread.
    private void RunServerSaveThread()
    {
        //Do this first to prevent conflicting inventory counts with server.
        //Everything else doesn't matter much if it's shorter.
        PlayerInventoryManager.Instance.SaveInventoryToServer(false);
        // Both inventories are uploaded before the field writes of ServerSaveThreadFunction, all
        // on the same worker.
        EquipmentManager.Instance.SaveInventoryToServer(false);
        ServerSaveThreadFunction();
        //Finish
        IsThreadBusy = false;
    }

    public IEnumerator WaitForSaveThread()
    {
        // Ends when UpdateSaveThread returns true.
        yield return new WaitUntil(() => UpdateSaveThread());
    }

    /// <summary>
    /// Polled once per frame. In a guest session it aborts the worker; once the flag is clear it
    /// runs the finishing step and returns true to end the wait.
    /// </summary>
    public bool UpdateSaveThread()
    {
        if (UserDataManager.Instance.IsGuest())
        {
            AbortThread(); //Terminate if user is guest
        }
        if (!IsThreadBusy)
        {
            OnSaveThreadFinished();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes the online copy of the fields. Memory reveal state, ad counters, availability flags,
    /// audio and language settings are not part of it.
    /// </summary>
    private void ServerSaveThreadFunction()
    {
        //DEBUG: added save for premiums and energy in the case it does not push from Shop
        SaveGameManager.Instance.SaveInt(mGEMS, m_premium, true);
        SaveGameManager.Instance.SaveInt(mTOTALGEMS, m_totalPremiums, true);
        SaveGameManager.Instance.SaveInt(mGOLD, m_gold, true);

        SaveGameManager.Instance.SaveInt(mENERGYLEFT, m_energyLeft, true);
        SaveGameManager.Instance.SaveInt(mGIFTEDENERGY, m_giftedEnergy, true);
        SaveGameManager.Instance.SaveInt(mENERGYPURCHASEAVAIL, m_numChancesToPurchaseEnergy, true);
        // The regen start is the only energy time stored; the next regen time is derived on load.
        SaveGameManager.Instance.SaveString(mREGENSTART, m_regenStartTime.ToString(), true);

        string[] enumOrbNames = System.Enum.GetNames(typeof(ItemSettings.ElementOrbs));
        for (int i = 0; i < (int)ItemSettings.ElementOrbs.TOTALTYPES; i++)
        {
            SaveGameManager.Instance.SaveInt(mORB + enumOrbNames[i], m_orbs[i], true);
        }
		for (int i = 0; i < m_firstPremiumPurchase.Length; i++)
		{
			SaveGameManager.Instance.SaveInt(mFIRSTPREMIUMPURCHASE+i, m_firstPremiumPurchase[i], true);
		}

        //Tutorials
        SaveGameManager.Instance.SaveInt(mGACHATUTAVAILABLE, m_isGachaTutorialAvailable, true);
        SaveGameManager.Instance.SaveInt(mTEAMTUTAVAILABLE, m_isTeamTutorialAvailable, true);
        SaveGameManager.Instance.SaveInt(mLEVELUPTUTAVAILABLE, m_isLevelUpTutorialAvailable, true);
        SaveGameManager.Instance.SaveInt(mEVOLVETUTAVAILABLE, m_isEvolveTutorialAvailable, true);
        SaveGameManager.Instance.SaveInt(mLEADERTUTAVAILABLE, m_isLeaderTutorialAvailable, true);
        SaveGameManager.Instance.SaveInt(mSTAGEONETUTAVAILABLE, m_isStageOneTutorialAvailable, true);
        SaveGameManager.Instance.SaveInt(mEQUIPMENTTUTAVAILABLE, m_isEquipmentTutorialCleared, true);
        SaveGameManager.Instance.SaveInt(mEQUIPMENTTUTFLAGCHECK, 1, true);
        SaveGameManager.Instance.SaveInt(mDQTUTAVAILABLE, m_isDotTutorialCleared, true);
        SaveGameManager.Instance.SaveInt(mTUTORIALCOMPLETING, m_isTutorialCompleting, true);
        SaveGameManager.Instance.SaveInt(mTUTORIALCOMPLETED, m_isTutorialCompleted, true);

        //LOGIN BONUS
        SaveGameManager.Instance.SaveString(mLASTLOGIN, m_lastLogin.ToString(), true);
        SaveGameManager.Instance.SaveString(mLASTDAILYRESET, m_lastDailyReset.ToString(), true);
        SaveGameManager.Instance.SaveInt(mDAILYLOGINTIEREDREWARDDAY, m_currentLoginBonusTier, true);
        SaveGameManager.Instance.SaveInt(mDAILYLOGINTIEREDREWARDCYCLE, m_currentLoginBonusCycle, true);
        SaveGameManager.Instance.SaveInt(mHASERWARD, m_isLoginRewardAvail, true);

        SaveGameManager.Instance.SaveInt(mLASTCLEAREDAT, m_lastClearedLevel, true);

        //Limit 10 Panels
        string[] enumWorldnames = System.Enum.GetNames(typeof(WorldElements));
        for (int i = 0; i < (int)WorldElements.Num_Elems; i++)
        {
            if (i == (int)WorldElements.Dark)
            {
                //Save the Map panel
                for (int map = (int)DarkMemoryType.PERSONAL; map <= (int)DarkMemoryType.ENDING; map++)
                {
                    // Only unlock counts go online; m_memRevealed is left out.
                    SaveGameManager.Instance.SaveInt(mNEWMEMORYID + enumWorldnames[i] + ((DarkMemoryType)map).ToString(), m_memUnlock[i + map], true);
                }
            }
            else
            {
                SaveGameManager.Instance.SaveInt(mNEWMEMORYID + enumWorldnames[i], m_memUnlock[i + 2], true);
            }
        }

        //VIP
        for (int i = 0; i < NumVipTiers; i++)
        {
            SaveGameManager.Instance.SaveInt(mVIPCLAIMED+i, m_vipTierClaimed[i], true);
            SaveGameManager.Instance.SaveInt(mVIPUNLOCKED+i, m_vipTierUnlocked[i], true);
        }

        //Power Bosses
        SaveGameManager.Instance.SaveInt(mDAILYDUNGEONATTEMPTSLEFT, m_dailyDungeonAttemptsLeft, true);
        SaveGameManager.Instance.SaveInt(mPOWEREDBOSS, (int)m_currPowerBossElem, true);

        string[] enumPowerBossWorldnames = System.Enum.GetNames(typeof(WorldElements));
        // Same power boss level range as DoSave.
        for (int i = (int)WorldElements.Dark; i < (int)WorldElements.Num_Elems - 1; i++)
        {
            SaveGameManager.Instance.SaveInt(mPOWEREDBOSSLEVELS + enumPowerBossWorldnames[i], m_powerBossLevels[i], true);
        }

        SaveGameManager.Instance.SaveInt(mPOWEREBOSSTRIES, m_powerBossTries, true);
        SaveGameManager.Instance.SaveInt(mPOWEREDBOSSLOCKED, m_powerBossLocked, true);
        SaveGameManager.Instance.SaveFloat(mPOWEREDBOSSPROGRESS, m_powerBossProgress, true);

        //CardPanel + Memory Panels
        SaveGameManager.Instance.SaveInt(mNUMCOMMONMORPH, m_numFreeCommonMorph, true);
        SaveGameManager.Instance.SaveString(mRAREMORPHSTART, m_freeRareMorphStartTime.ToString(), true);
        SaveGameManager.Instance.SaveInt(mNUMRAREMORPH, m_numFreeRareMorph, true);
        
		SaveGameManager.Instance.SaveInt(mNUMCOMMON, m_numCollectedCommonMorph, true);
		SaveGameManager.Instance.SaveInt(mNUMAIR, m_numCollectedAirMorph, true);
		SaveGameManager.Instance.SaveInt(mNUMFIRE, m_numCollectedFireMorph, true);
		SaveGameManager.Instance.SaveInt(mNUMEARTH, m_numCollectedEarthMorph, true);
		SaveGameManager.Instance.SaveInt(mNUMWATER, m_numCollectedWaterMorph, true);
		SaveGameManager.Instance.SaveInt(mNUMRARE, m_numCollectedRareMorph, true);

		//Rating Prompt
		SaveGameManager.Instance.SaveInt(mRATINGSPROMPTSEEN, m_hasRatingPromptShown, true);

		//Lucky Wheel
		for(int i = 0; i < ItemSettings.LuckyWheelNumRewardSlots; i++)
		{
			SaveGameManager.Instance.SaveInt(mLUCKYWHEELCOLLECTEDREWARDLIST + i, m_luckyWheelCollectedRewards[i], true);
		}
		SaveGameManager.Instance.SaveInt(mLUCKYWHEELREGULARROLLSTAKEN, m_luckyWheelNumRegularRollsTaken, true); 
		SaveGameManager.Instance.SaveInt(mLUCKYWHEELADSROLLSTAKEN, LuckyWheelNumAdsRollsTaken, true);
		// The reset time is stored as text and, on load, must parse and pass IsDateTimeValid.
		SaveGameManager.Instance.SaveString(mLUCKYWHEELRESET, m_luckyWheelNextReset.ToString(), true);
		
		//Also cover the saving of the failed lucky wheel reward display
		SaveGameManager.Instance.SaveGame.SaveLuckyWheelRewardList(true, false);

        //Achievements
		StringBuilder crownString = new StringBuilder(m_achievements.Count);
		// Each level's bitmask is appended as decimal text with no separator, the form
		// LoadAchievementCrowns reads back one character per level.
		for(int i = 0; i < m_achievements.Count; i++)
		{
			crownString.Append(m_achievements[i].ToString());
		}
		SaveGameManager.Instance.SaveString(mACHIEVEMENTCROWNS, crownString.ToString(), true);

        //Additionals
        SaveGameManager.Instance.SaveInt(mSTARCOUNT, m_darkletStarCount, true);
        SaveGameManager.Instance.SaveInt(mPREPURCHASEPREMIUMAMT, m_numPrePurchasedPremium, true);
        SaveGameManager.Instance.SaveInt(mREDEEMKINGBUNDLE, m_isKingBundleRedeemed, true);
        SaveGameManager.Instance.SaveInt(mSHOWKINGBUNDLEPOPUP, m_isKingBundleSeen, true);

        //Everything else is synced in within non-threaded Save()
    }
    /// <summary>
    /// Runs on the main thread once the worker is done: stores Application.version online, requests
    /// a sync, then saves the binary inventory files.
    /// </summary>
    private void OnSaveThreadFinished()
    {
        SaveGameManager.Instance.SaveString("BuildVersion", Application.version, true);
        if (UnityEngine.Debug.isDebugBuild) Debug.Log("Syncing data to server");
        UserDataManager.Instance.SaveAsync();     //A bit superfluous but needed to force all to upload to server

        //Save files from PlayerInventory and Equipment
        UserDataManager.Instance.SaveBinaryFiles(); //saves to persistentDatapath and online

        if (UnityEngine.Debug.isDebugBuild) Debug.Log("Saving to server done");
    }

    /// <summary>
    /// Sets the busy flag, starts ServerLoadThreadFunction on a new worker, and waits from a
    /// coroutine on the current scene.
    /// </summary>
    public void StartServerLoadThread()
    {
        if (UnityEngine.Debug.isDebugBuild) Debug.Log("Starting Server Save Data Load");
        IsThreadBusy = true;

        //Load Player Data
        m_Thread = new Thread(RunServerLoadThread);
        m_Thread.Start();
        // WaitUntil polls UpdateLoadThread once per frame, so OnLoadThreadFinished runs on the
        // main thread.
        SceneManager.Instance.CurrentScene.StartCoroutine(WaitForLoadThread());
    }
    private void RunServerLoadThread()
    {
        ServerLoadThreadFunction();

        //Finish
        IsThreadBusy = false;
    }

    /// <summary>
    /// Polled once per frame; it works like UpdateSaveThread but finishes with
    /// OnLoadThreadFinished.
    /// </summary>
    public bool UpdateLoadThread()
    {
        if (UserDataManager.Instance.IsGuest())
        {
            AbortThread(); //Terminate if user is guest
        }
        if (!IsThreadBusy)
        {
            OnLoadThreadFinished();
            return true;
        }
        return false;
    }

    public IEnumerator WaitForLoadThread()
    {
        yield return new WaitUntil(() => UpdateLoadThread());
    }

    /// <summary>
    /// Overwrites fields from the online store after DoLoad has filled them from the local one.
    /// Currencies and orbs take the online value only when it is nonzero, and times only when they
    /// parse and pass IsDateTimeValid against the fallback clock, so a zero or unreadable online
    /// value leaves the local one in place.
    /// </summary>
    private void ServerLoadThreadFunction()
    {
        //Must be loaded first since this tells what level they are at...
        m_lastClearedLevel = SaveGameManager.Instance.LoadInt(mLASTCLEAREDAT, 0, true);
        
        // Tutorial flags are read before the equipment migration that depends on them.
        m_isGachaTutorialAvailable = SaveGameManager.Instance.LoadInt(mGACHATUTAVAILABLE, 0, true);
        m_isTeamTutorialAvailable = SaveGameManager.Instance.LoadInt(mTEAMTUTAVAILABLE, 0, true);
        m_isLevelUpTutorialAvailable = SaveGameManager.Instance.LoadInt(mLEVELUPTUTAVAILABLE, 0, true);
        m_isEvolveTutorialAvailable = SaveGameManager.Instance.LoadInt(mEVOLVETUTAVAILABLE, 0, true);
        m_isLeaderTutorialAvailable = SaveGameManager.Instance.LoadInt(mLEADERTUTAVAILABLE, 0, true);
        m_isStageOneTutorialAvailable = SaveGameManager.Instance.LoadInt(mSTAGEONETUTAVAILABLE, 0, true);
        m_isTutorialCompleting = SaveGameManager.Instance.LoadInt(mTUTORIALCOMPLETING, 0, true);
        m_isTutorialCompleted = SaveGameManager.Instance.LoadInt(mTUTORIALCOMPLETED, 0, true);

        //Check for Equipment Tutorial Completion depending on Game Completion, Tutorial Completion is not even enough, start Stage 1 is enough
        //This is relevant to players who are already done with the tutorial
        if (SaveGameManager.Instance.LoadInt(mEQUIPMENTTUTFLAGCHECK, 0, true) == 0 && SaveGameManager.Instance.LoadInt("EquipmentTutorialAvail", 0, true) != 1)
        {
            // The same migration as DoLoad; it is also skipped when the older online key
            // EquipmentTutorialAvail holds 1.
            if (m_isTutorialCompleted == 1 || m_isTutorialCompleting == 1 || m_isStageOneTutorialAvailable == 1 || m_lastClearedLevel > 1)
                m_isEquipmentTutorialCleared = 1;
            else
                m_isEquipmentTutorialCleared = SaveGameManager.Instance.LoadInt(mEQUIPMENTTUTAVAILABLE, 0, true);

        }
        else
        {
            m_isEquipmentTutorialCleared = SaveGameManager.Instance.LoadInt(mEQUIPMENTTUTAVAILABLE, 0, true);
        }
        m_isDotTutorialCleared = SaveGameManager.Instance.LoadInt(mDQTUTAVAILABLE, 0, true);
        
		int loadedValue = 0;
		loadedValue = SaveGameManager.Instance.LoadInt(mGEMS, true);
		// A zero online balance keeps the local one: local 40 with online 0 stays 40, while online
		// 25 replaces it with 25.
		if (loadedValue != 0)
			m_premium = loadedValue;

		loadedValue = SaveGameManager.Instance.LoadInt(mTOTALGEMS, true);
		if (loadedValue != 0)
			m_totalPremiums = loadedValue;
		
        loadedValue = SaveGameManager.Instance.LoadInt(mGOLD, true);
        if (loadedValue != 0)
            m_gold = loadedValue;

        DateTime tempTime;
		// A login time that is missing or invalid online keeps the value DoLoad set.
		if(DateTime.TryParse(SaveGameManager.Instance.LoadString(mLASTLOGIN, true), out tempTime) && IsDateTimeValid(tempTime, true))
		{
			m_lastLogin = tempTime;
		}
		if(DateTime.TryParse(SaveGameManager.Instance.LoadString(mLASTDAILYRESET, true), out tempTime) && IsDateTimeValid(tempTime, true))
		{
			m_lastDailyReset = tempTime.Date; //Strip off time
		}

        for (int i = 0; i < m_firstPremiumPurchase.Length; i++)
		{
			m_firstPremiumPurchase[i] = SaveGameManager.Instance.LoadInt(mFIRSTPREMIUMPURCHASE+i, 0, true);
		}

        // -1 when missing, as in DoLoad.
        m_currentLoginBonusTier = SaveGameManager.Instance.LoadInt(mDAILYLOGINTIEREDREWARDDAY, -1, true);
        m_currentLoginBonusCycle = SaveGameManager.Instance.LoadInt(mDAILYLOGINTIEREDREWARDCYCLE, 0, true);
        m_isLoginRewardAvail = SaveGameManager.Instance.LoadInt(mHASERWARD, 0, true);

        string[] enumWorldnames = System.Enum.GetNames(typeof(WorldElements));
        // Only unlock counts are read from the cloud; reveal state keeps its local value.
        for (int i = 0; i < (int)WorldElements.Num_Elems; i++)
        {
            if (i == (int)WorldElements.Dark)
            {
                for (int map = (int)DarkMemoryType.PERSONAL; map <= (int)DarkMemoryType.ENDING; map++)
                {
                    // Dark has one slot per dark-memory type. Other worlds sit two slots past
                    // their enum value, matching GetMemoryUnlocked. Only unlock counts come from
                    // the cloud; reveal state stays local.
                    m_memUnlock[i + map] = SaveGameManager.Instance.LoadInt(mNEWMEMORYID + enumWorldnames[i] + ((DarkMemoryType)map).ToString(), 0, true);
                }
            }
            else
            {
                m_memUnlock[i + 2] = SaveGameManager.Instance.LoadInt(mNEWMEMORYID + enumWorldnames[i], 0, true);
            }
        }

        string[] enumOrbNames = System.Enum.GetNames(typeof(ItemSettings.ElementOrbs));
        for (int i = 0; i < (int)ItemSettings.ElementOrbs.TOTALTYPES; i++)
        {
            // As with premium and gold, a zero online orb count keeps the local count.
            loadedValue = SaveGameManager.Instance.LoadInt(mORB + enumOrbNames[i], true);
            if (loadedValue != 0)
                m_orbs[i] = loadedValue;
        }

        for (int i = 0; i < NumVipTiers; i++)
        {
            m_vipTierClaimed[i] = SaveGameManager.Instance.LoadInt(mVIPCLAIMED+i, 0, true);
            m_vipTierUnlocked[i] = SaveGameManager.Instance.LoadInt(mVIPUNLOCKED+i, 0, true);
        }
        //Energy start
        m_maxEnergy = (IsVipTierClaimed(0)) ? Settings.MAX_VIP_ENERGY : Settings.MAX_ENERGY;

        // This function does not refill energy; OnLoadThreadFinished calls RefillEnergy
        // afterwards.
        m_energyLeft = SaveGameManager.Instance.LoadInt(mENERGYLEFT, 100, true);	//Default is 100, unless already existing in their playthrough
        m_giftedEnergy = SaveGameManager.Instance.LoadInt(mGIFTEDENERGY, 0, true);	//Default is 0
        m_numChancesToPurchaseEnergy = SaveGameManager.Instance.LoadInt(mENERGYPURCHASEAVAIL, 3, true);
        // Without a valid online regen start, both regen times keep the values DoLoad set.
        if(DateTime.TryParse(SaveGameManager.Instance.LoadString(mREGENSTART, true), out tempTime) && IsDateTimeValid(tempTime, true))
		{
			m_regenStartTime = tempTime;
			m_nextRegenTime = m_regenStartTime.AddMinutes(5);
		}
		//Energy end

		//Power Boss start
        m_dailyDungeonAttemptsLeft = SaveGameManager.Instance.LoadInt(mDAILYDUNGEONATTEMPTSLEFT, DailyDungeonSettings.MaxDailyDungeonAttempts, true);
        m_currPowerBossElem = (WorldElements)SaveGameManager.Instance.LoadInt(mPOWEREDBOSS, -1, true);

        string[] enumPowerBossWorldnames = System.Enum.GetNames(typeof(WorldElements));
        // Same level range as DoSave, each level defaulting to 1.
        for (int i = (int)WorldElements.Dark; i < (int)WorldElements.Num_Elems - 1; i++)
        {
            m_powerBossLevels[i] = SaveGameManager.Instance.LoadInt (mPOWEREDBOSSLEVELS+enumPowerBossWorldnames[i], 1, true);
        }
        m_powerBossTries = SaveGameManager.Instance.LoadInt(mPOWEREBOSSTRIES, 1, true);
        m_powerBossLocked = SaveGameManager.Instance.LoadInt(mPOWEREDBOSSLOCKED, 0, true);
        m_powerBossProgress = SaveGameManager.Instance.LoadFloat(mPOWEREDBOSSPROGRESS, 0, true);
		//Power Boss end

		m_numFreeCommonMorph = SaveGameManager.Instance.LoadInt(mNUMCOMMONMORPH, ItemSettings.MaxFreeCommonMorphs, true); //Count of 3
        m_numFreeRareMorph = SaveGameManager.Instance.LoadInt(mNUMRAREMORPH, ItemSettings.MaxFreeRareMorphs, true); //Count of 1
        if (DateTime.TryParse(SaveGameManager.Instance.LoadString(mRAREMORPHSTART, true), out tempTime) && IsDateTimeValid(tempTime, true))
        {
            m_freeRareMorphStartTime = tempTime;
        }

        for (int i = 0; i < ItemSettings.LuckyWheelNumRewardSlots; i++)
        {
            m_luckyWheelCollectedRewards[i] = SaveGameManager.Instance.LoadInt(mLUCKYWHEELCOLLECTEDREWARDLIST + i, 0, true);
        }
        m_luckyWheelNumRegularRollsTaken = SaveGameManager.Instance.LoadInt(mLUCKYWHEELREGULARROLLSTAKEN, 0, true);
        m_luckyWheelNumAdsRollsTaken = SaveGameManager.Instance.LoadInt(mLUCKYWHEELADSROLLSTAKEN, 0, true);
        if (DateTime.TryParse(SaveGameManager.Instance.LoadString(mLUCKYWHEELRESET, true), out tempTime) && IsDateTimeValid(tempTime, true))
        {
            m_luckyWheelNextReset = tempTime;
        }

		// Reads the lucky wheel rewards from the online store; invalid strings leave the current
		// rewards as they are.
		LoadLuckyWheelReward(true);

        m_numCollectedCommonMorph = SaveGameManager.Instance.LoadInt(mNUMCOMMON, 0, true);
		m_numCollectedAirMorph = SaveGameManager.Instance.LoadInt(mNUMAIR, 0, true);
		m_numCollectedFireMorph = SaveGameManager.Instance.LoadInt(mNUMFIRE, 0, true);
		m_numCollectedEarthMorph = SaveGameManager.Instance.LoadInt(mNUMEARTH, 0, true);
		m_numCollectedWaterMorph = SaveGameManager.Instance.LoadInt(mNUMWATER, 0, true);
		m_numCollectedRareMorph = SaveGameManager.Instance.LoadInt(mNUMRARE, 0, true);

		//Rating Prompt
		m_hasRatingPromptShown = SaveGameManager.Instance.LoadInt(mRATINGSPROMPTSEEN, 0, true);

        //Additionals
        m_darkletStarCount = SaveGameManager.Instance.LoadInt("DarkletStarCount", 0, true);
        // The default is m_totalPremiums, already updated from the online store above.
        m_numPrePurchasedPremium = SaveGameManager.Instance.LoadInt(mPREPURCHASEPREMIUMAMT, m_totalPremiums, true);
        m_isKingBundleRedeemed = SaveGameManager.Instance.LoadInt(mREDEEMKINGBUNDLE, 0, true);
        m_isKingBundleSeen = SaveGameManager.Instance.LoadInt(mSHOWKINGBUNDLEPOPUP, 0, true);

        // Rebuilds the crowns from the online digit string only; any older local crown string is
        // merged later in OnLoadThreadFinished.
        LoadAchievementCrowns(true);
    }

    /// <summary>
    /// Completes a server load on the main thread: copies the online timestamp locally, issues a
    /// new save ID, merges older local crowns, resets expired lucky wheel rolls, loads achievements
    /// and inventories from the server, writes everything locally through DoSave(false), refills
    /// energy and reports the load finished.
    /// </summary>
    private void OnLoadThreadFinished()
    {
        // Makes the local timestamp equal to the online one that was just loaded.
        SaveGameManager.Instance.SaveString("ServerSaveTimestamp", SaveGameManager.Instance.LoadString("ServerSaveTimestamp", true), false);
		
		//This is where ServerSaveID should be reset upon successful game load.
		ResetServerSaveID();
		// ResetServerSaveID has already stored the new ID locally, so the getter returns it and
		// the same value goes online.
		SaveGameManager.Instance.SaveInt("ServerSaveID", ServerSaveID, true);
		
        // Set IsFreshSave flag so that the game doesn't hard-crash when the player tries to access Players' and Equipment Inventories.
        SaveGameManager.Instance.SaveInt("IsFreshSave", 1, true);
        // The flag is written to both stores.
        SaveGameManager.Instance.SaveInt("IsFreshSave", 1, false);

        //Save anything that wasn't loaded from server locally as per normal
        for (int i = 0; i < m_achievements.Count; i++)
        {
            // Copies the server crowns into the local per-level keys.
            SaveGameManager.Instance.SaveInt("AchievementCrown_" + i, m_achievements[i], false);
        }
		
		//Handle separate saving since it's a new system
		string tempSeparateCrownString = SaveGameManager.Instance.LoadString("AchievementCrowns", false);
		// Same merge of the older local crown string as in LoadAchievementCrowns, after which the
		// string is emptied.
		if(!string.IsNullOrEmpty(tempSeparateCrownString))
		{
			bool foundSeparateCrown = false;
			for(int i = 0; i < tempSeparateCrownString.Length; ++i)
			{
				int tempCrownInt = 0;
				if(i < ManagerSettings.World_MaxLevelCount + 1 && int.TryParse(tempSeparateCrownString.Substring(i, 1), out tempCrownInt))
				{
					//Find existing int value
					bool[] crowns = GetAchievementCrowns(i);
					bool foundCrownToInclude = false;
					for (int j = 0; j < (int)Crowns.MAX; ++j)
					{
						if ((tempCrownInt >> (j)) % 2 == 1)
						{
							crowns[j] = true; //Save to that index then
							foundCrownToInclude = true;
							foundSeparateCrown = true;
						}
					}
					if(foundCrownToInclude)
					{
						SetAchievementCrowns(i, crowns);
						SaveGameManager.Instance.SaveInt("AchievementCrown_" + i, m_achievements[i], false);
					}
				}
			}
			//Reset old crown data
			SaveGameManager.Instance.SaveString("AchievementCrowns", string.Empty, false);
			// The merged list goes online only when something was merged; the SaveAsync call below
			// covers it.
			if(foundSeparateCrown)
			{
				//Re-save to server
				StringBuilder tempCrownString = new StringBuilder(m_achievements.Count);
				for(int i = 0; i < m_achievements.Count; i++)
				{
					tempCrownString.Append(m_achievements[i].ToString());
				}
				SaveGameManager.Instance.SaveString("AchievementCrowns", tempCrownString.ToString(), true);
			}
		}

		//Need to check if time has expired already
		DateTime currDateTime = AWSAppDataManager.Instance.ServerTime() == System.DateTime.MinValue ? System.DateTime.UtcNow.AddHours(8) : AWSAppDataManager.Instance.ServerTime();
		// The server may have supplied a reset time that has already passed, so expired roll
		// counters are reset here as in DoLoad.
		if(currDateTime > m_luckyWheelNextReset)
		{
			m_luckyWheelNumRegularRollsTaken = 0;
			m_luckyWheelNumAdsRollsTaken = 0;
			m_luckyWheelNextReset = GetNextLuckyWheelReset();
		}
		// Pushes the changes above online before the inventories load.
		UserDataManager.Instance.SaveAsync();

        // Load Achievement Data
        AchievementsManager.Instance.LoadAchievementProgressFromServer();
        // Loads the inventories from the server, then writes them locally below.
        PlayerInventoryManager.Instance.LoadInventoryFromServer();
        EquipmentManager.Instance.LoadInventoryFromServer();

        EquipmentManager.Instance.SaveInventory();
        PlayerInventoryManager.Instance.SaveInventory();

        // Passing false stops DoSave from starting another server save right after the load.
        DoSave(false); //Prevent an additonal save thread to happen

        // Catches up regeneration from the regen start that was read from the server.
        RefillEnergy();	//This is basically what OnStart does.

        // Signals that the server data has fully loaded.
        UserDataManager.Instance.ServerSaveDataLoaded();
        if (UnityEngine.Debug.isDebugBuild) Debug.Log("Server Save Data Loaded");
    }

    #endregion
}
