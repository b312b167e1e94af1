/*
 * Stores the game's UI strings, with one SceneText instance per locale slot, and returns the
 * active instance through Localized. The calls must run in order: Init allocates two empty
 * instances and two hint lists, LoadText fills them from a string grid, and SetLocalization
 * chooses the slot that Localized, GetRandomHint and ConvertToPositionString read. In the grid, a
 * column-0 cell names a TextGroups value, and the rows under it are matched to fields by their
 * position. Helper methods map game enums and days to the loaded names. The composite properties
 * join loaded fields each time they are read.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneText {

	/// <summary>
	/// One SceneText per locale slot, indexed by the integer value of a Localizations member. Init
	/// creates the array with two slots, and LoadText fills them from grid columns 3 and 4.
	/// </summary>
	private static SceneText[] m_localizationInstances;
	/// <summary>
	/// Hint lists in the same slot order as m_localizationInstances. Rows in the
	/// Loading_Screen_Hints group add to them, so a second LoadText without a new Init adds the
	/// same hints again.
	/// </summary>
	private static List<string>[] m_hints;
	/// <summary>
	/// Holds the graphic entry chosen by the latest GetRandomHint call. The two are paired by the
	/// same random index.
	/// </summary>
	private static string m_hintGraphicTex = string.Empty;
	/// <summary>
	/// Has 19 entries, and GetRandomHint reads it with the same index it uses for the hint list.
	/// Hint position n is paired with entry n, and an index of 19 or more falls outside this array.
	/// </summary>
	private static readonly string[] HINT_GRAPHIC_STRINGS = new string[] {
		string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
		string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
		string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
		string.Empty, string.Empty, string.Empty, string.Empty};
	
	
	/// <summary>
	/// Resource path chosen by SetLocalization. It stays null until that method runs once.
	/// </summary>
	private static string m_defaultFont;
	/// <summary>
	/// Starts as the enum's default (zero) value until SetLocalization stores a locale. Before that
	/// call, Localized reads slot 0.
	/// </summary>
	private static Localizations m_localization;

	/// <summary>
	/// Each public string field gets its value in LoadText from one row position inside one
	/// TextGroups block. A field that no grid row reaches stays null, and in string concatenation
	/// null joins as an empty string.
	/// </summary>
	public string General_Play;
	public string General_Loading;
	/// <summary>
	/// Loaded from the General group at position 1.
	/// </summary>
	public string General_HintTitle;
	public string General_Elemateria;
	/// <summary>
	/// Loaded from the General group at position 3, next to General_Elemateria at position 2.
	/// </summary>
	public string General_Premium;
	public string General_Orbs;
	public string General_CorePart;
	public string General_Energy;
	public string General_Rewards;
	public string General_Confirm;
	public string General_Cancel;
	public string General_OK;
	/// <summary>
	/// Written by both the Team group (position 6) and the General group (position 11). Whichever
	/// of the two rows comes later in the grid decides the final value.
	/// </summary>
	public string General_Select;
	public string General_Notice;
	public string General_Crystal;
	public string General_Announcements;
	public string General_Events;
	public string General_UnitCounter;
	public string General_And;
	public string General_Warning;
	public string General_Share;
	public string General_WatchAVid;
	public string General_Acquired;
	/// <summary>
	/// General_st through General_th are the English ordinal suffixes that ConvertToPositionString
	/// adds. They load from General positions 29 to 32.
	/// </summary>
	public string General_st;
	public string General_nd;
	public string General_rd;
	public string General_th;
	public string General_Next;
	public string General_Back;
	public string General_Start;
	public string General_Save;
	public string General_Close;
	/// <summary>
	/// LoadText has no case that writes this field.
	/// </summary>
	public string Loading_GachaPromo;
	public string BuyEnergy_Title;
	public string BuyEnergy_Countdown;
	public string BuyEnergy_PurchaseDesc;
	public string BuyEnergy_InsuffientEnergy;
	public string BuyEnergy_FreeAdsAPText;
	public string BuyEnergy_NumChancesRemaining;
	public string BuyEnergy_PurchaseWaitWarning;
	public string VIP_Warning;
	public string VIP_Requirement;
	public string VIP_Claim;
	public string VIP_Claimed;
	public string VIP_TopUp;
	public string VIP_PurchaseCount;
	public string VIP_TierNameOne;
	public string VIP_TierNameTwo;
	public string VIP_TierNameThree;
	public string VIP_TierNameFour;
	public string VIP_TierOneSpecialOne;
	public string VIP_TierTwoSpecialOne;
	public string VIP_TierThreeSpecialOne;
	public string VIP_TierFourSpecialOne;
	public string VIP_TierUnlockPopupMessage;
	/// <summary>
	/// The punctuation fields are loaded like any other text. The composite properties join words
	/// with them, so spacing and colons follow the locale's own sheet values.
	/// </summary>
	public string Punctuation_Colon;
	public string Punctuation_QuestionMark;
	public string Punctuation_Space;
	public string Punctuation_Comma;
	public string Punctuation_FullStop;
	public string Punctuation_Exclaimation;
	/// <summary>
	/// The Character fields load from the Characters group. GetBossName picks among nine of them by
	/// world element.
	/// </summary>
	public string Character_Dot;
	public string Character_Flame;
	public string Character_Darklet;
	public string Character_CycloneKing;
	public string Character_RichterElf;
	public string Character_ElectricEmperor;
	public string Character_Queenferno;
	public string Character_Volcanicus;
	public string Character_LordLandslide;
	public string Character_MaestraMaelstrom;
	public string Character_Fimbulwinter;
	public string Character_DominusDark;
	/// <summary>
	/// The Element fields are used by both GetLocalizedElemName overloads and by the team stat
	/// columns built at the end of LoadText. The Elements group loads them in an order different
	/// from the order in which they are declared here.
	/// </summary>
	public string Element_Dark;
	public string Element_Fire;
	public string Element_Water;
	public string Element_Air;
	public string Element_Earth;
	public string Element_Ice;
	public string Element_Lightning;
	public string Element_Magma;
	public string Element_Mud;
	public string Element_Tutorial;
	public string Element_All;
	/// <summary>
	/// MainMenu_StoryMode through MainMenu_DailyDungeon load from the Challenges group, not the
	/// Main_Menu group.
	/// </summary>
	public string MainMenu_ConnectingToServer;
	public string MainMenu_CheckingPatchData;
	public string MainMenu_CheckingLoginCredentials;
	public string MainMenu_LoggingUserIntoServer;
	public string MainMenu_FetchingUserData;
	public string MainMenu_FetchingFriendsData;
	public string MainMenu_RetrievingServerSaveData;
	public string MainMenu_Loading;
	public string MainMenu_TapToStart;
	public string MainMenu_LogInVia;
	public string MainMenu_ServerTimeOut;
	public string MainMenu_FailedToConnect;
	public string MainMenu_LoginError;
	public string MainMenu_UserExists;
	public string MainMenu_TryAgain;
	public string MainMenu_CantConnectToInternet;
	public string MainMenu_UpdateRequired;
	public string MainMenu_UpdateMessage;
	public string MainMenu_PlayAsGuest;
	public string MainMenu_InternetConnectionRequired;
	public string MainMenu_OutdatedVersionWarning;
	public string MainMenu_ServerMaintenenceNotice;
	public string MainMenu_MB;
	public string MainMenu_PatchFailureInsufficientDiskSpace;
	public string MainMenu_StoryMode;
	public string MainMenu_BossRush;
	public string MainMenu_Challenges;
	public string MainMenu_PoweredBoss;
	public string MainMenu_DailyDungeon;
	public string LuckyWheel_Title;
	public string LuckyWheel_TapToRoll;
	public string LuckyWheel_NextRollCountdown;
	public string LuckyWheel_PrizesResetEveryday;
	public string LuckyWheel_Roll;
	public string LuckyWheel_ForOneFreeRoll;
	public string DailyDungeon_XPRun;
	public string DailyDungeon_CoreRun;
	public string DailyDungeon_OrbRun;
	public string DailyDungeon_SelectMode;
	public string DailyDungeon_TriesLeft;
	public string DailyDungeon_XPDesc;
	public string DailyDungeon_OrbDesc;
	public string DailyDungeon_CoreDesc;
	public string DailyDungeon_SelectTier;
	public string DailyDungeon_Cost;
	public string DailyDungeon_FirstTier;
	public string DailyDungeon_Easy;
	public string DailyDungeon_SecondTier;
	public string DailyDungeon_Medium;
	public string DailyDungeon_ThirdTier;
	public string DailyDungeon_Hard;
	public string DailyDungeon_XPEasy;
	public string DailyDungeon_XPMed;
	public string DailyDungeon_XPHard;
	public string DailyDungeon_OrbEasy;
	public string DailyDungeon_OrbMed;
	public string DailyDungeon_OrbHard;
	public string DailyDungeon_CoreEasy;
	public string DailyDungeon_CoreMed;
	public string DailyDungeon_CoreHard;
	public string DailyDungeon_UnlockReq;
	public string DailyDungeon_AvailOn;
	/// <summary>
	/// The weekday fields load from the Daily_Loot_Run group at positions 4 to 10. GetDayName maps
	/// System.DayOfWeek values onto them.
	/// </summary>
	public string DailyDungeon_Monday;
	public string DailyDungeon_Tuesday;
	public string DailyDungeon_Wednesday;
	public string DailyDungeon_Thursday;
	public string DailyDungeon_Friday;
	public string DailyDungeon_Saturday;
	public string DailyDungeon_Sunday;
	public string MenuHUD_Bgm;
	public string MenuHUD_Sfx;
	public string MenuHUD_Off;
	public string MenuHUD_On;
	public string MenuHUD_PlayTutorial;
	public string MenuHUD_SkipTutorial;
	public string MenuHUD_Feedback;
	public string MenuHUD_FAQ;
	public string MenuHUD_Credits;
	public string MenuHUD_Reset;
	public string MenuHUD_LanguageSelect;
	public string MenuHUD_Team;
	public string MenuHUD_Morph;
	public string MenuHUD_Settings;
	public string MenuHUD_Memories;
	public string MenuHUD_Mail;
	public string MenuHUD_Abilities;
	public string MenuHUD_DoubleTapToDraw;
	public string MenuHUD_Website;
	public string MenuHUD_FacebookPage;
	public string MenuHUD_FacebookLogin;
	public string MenuHUD_FacebookLogout;
	public string MenuHUD_HowToPlay;
	public string MenuHUD_LogIn;
	public string MenuHUD_LogOut;
	public string MenuHUD_SkipTutorialWarning;
	public string MenuHUD_QuitAppWarning;
	public string MenuHUD_EndingPopupText;
	public string CashShop_Purchase;
	public string CashShop_PremiumTitle;
	public string CashShop_NonPremiumTitle;
	public string CashShop_PremiumBundleFree;
	public string CashShop_PremiumBundleOne;
	public string CashShop_PremiumBundleTwo;
	public string CashShop_PremiumBundleThree;
	public string CashShop_PremiumBundleFour;
	public string CashShop_PremiumBundleFive;
	public string CashShop_FirstPurchaseOffer;
	public string CashShop_DoublePremiumSuffix;
	public string CashShop_DoublePremiumDesc;
	public string CashShop_NonPremiumBundleFree;
	public string CashShop_NonPremiumBundleOne;
	public string CashShop_NonPremiumBundleTwo;
	public string CashShop_NonPremiumBundleThree;
	public string CashShop_CorePartBundle;
	public string CashShop_OrbBundle;
	public string CashShop_SmallXpDarkletBundle;
	public string CashShop_MedXpDarkletBundle;
	public string CashShop_LargeXpDarkletBundle;
	public string CashShop_BestValue;
	public string CashShop_InsufficientPremium;
	public string CashShop_PremiumConfirmTitle;
	public string CashShop_PremiumConfirmMessage;
	public string CashShop_Disabled;
	public string WorldMap_Auto;
	public string WorldMap_CrownCondOne;
	public string WorldMap_CrownCondTwo;
	public string WorldMap_CrownCondThree;
	public string WorldMap_StageRewards;
	public string WorldMap_CrownConditions;
	public string WorldMap_ChanceToGet;
	public string WorldMap_Stage;
	public string WorldMap_Tips;
	public string WorldMap_StageIntel;
	public string WorldMap_InsufficientPower;
	public string WorldMap_SureToProceed;
	public string WorldMap_Proceed;
	public string WorldMap_StrongEnough;
	public string WorldMap_EnemyPower;
	public string Legend_Title;
	public string Legend_PowerReady;
	public string Legend_PowerTooWeak;
	public string Legend_BonusPower;
	public string Legend_StageDifficulty;
	public string Legend_SuperEffectiveForThisStage;
	public string Legend_RequiredPowerTooltip;
	public string Legend_EnemyDefence;
	public string Legend_YourPower;
	public string Legend_NormalDamage;
	public string Legend_GoodDamage;
	public string Legend_GreatDamage;
	public string Legend_ExcellentDamage;
	public string Legend_ExtremeDamage;
	public string Legend_NormalDamageTooltip;
	public string Legend_GoodDamageTooltip;
	public string Legend_GreatDamageTooltip;
	public string Legend_ExcellentDamageTooltip;
	public string Legend_ExtremeDamageTooltip;
	public string Legend_DoubleDamageReminder;
	public string DownloadPrompt_Title;
	public string DownloadPrompt_Subtitle;
	public string DownloadPrompt_GetRewards;
	public string DownloadPrompt_UnlockEndlessMode;
	public string DownloadPrompt_Skip;
	public string DownloadPrompt_Update;
	public string SoftLaunch_Title;
	public string SoftLaunch_Subtitle;
	public string SoftLaunch_MoreInfo;
	public string SoftLaunch_Website;
	public string SoftLaunch_SocialMedia;
	public string LoseTips_Title;
	public string LoseTips_Subtitle;
	public string LoseTips_ExtraTips;
	public string RatingsPrompt_BodyText;
	public string RatingsPrompt_Never;
	public string RatingsPrompt_NotNow;
	public string RatingsPrompt_RateUs;
	public string InGame_PauseGame;
	public string InGame_Resume;
	public string InGame_Quit;
	public string InGame_ContinueText;
	public string InGame_LevelSelect;
	public string InGame_OneFreeContinue;
	public string InGame_Retry;
	public string InGame_Exit;
	public string InGame_InsufficientAether;
	public string InGame_VictoryTitle;
	public string InGame_ScoreTitle;
	public string InGame_Multiplier;
	public string InGame_YouHaveReceived;
	public string InGame_FirstClearText;
	public string InGame_NewCrownRewardText;
	public string InGame_AllCrownRewardText;
	public string InGame_Congrats;
	public string InGame_Results;
	public string InGame_Defeat;
	public string InGame_PowersAvailTitle;
	public string InGame_PowersAvailDesc;
	public string InGame_ScoreDisplayMillion;
	public string InGame_ScoreDisplayBillion;
	public string InGame_ScoreDisplayTrillion;
	public string Gacha_Edit;
	public string Gacha_SlotsRemaining;
	public string Gacha_FullTeamWarning;
	public string Gacha_SearchBy;
	public string Gacha_LVL;
	public string Gacha_Rarity;
	public string Gacha_XP;
	public string Gacha_Selected;
	public string Gacha_SetLeader;
	public string Gacha_Fav;
	public string Gacha_Unfav;
	public string Gacha_Deselect;
	public string Gacha_LevelUp;
	public string Gacha_Evolve;
	public string Gacha_Swap;
	public string Gacha_Replace;
	public string Gacha_FinalForm;
	public string Gacha_SellConfirmMsg;
	public string Gacha_SellPrice;
	public string DarkletBrowser_SelectOne;
	public string DarkletBrowser_SelectMult;
	public string DarkletBrowser_SelectSale;
	public string DarkletBrowser_SelectEvol;
	public string Gacha_MaxLevel;
	public string Gacha_Sell;
	public string Gacha_LevelUpText;
	public string Gacha_LevelUpConfirmation;
	public string Gacha_GoldWarning;
	public string Gacha_Requires;
	public string Gacha_MassSelect;
	public string Gacha_EvolveWarning;
	public string Gacha_Leader;
	public string Gacha_LeaderSkill;
	public string Gacha_NoLeaderSkill;
	public string Gacha_LeaderSkillSingleElem;
	public string Gacha_LeaderSkillMultiElem;
	public string Gacha_LeaderSkillAllElem;
	public string Gacha_LeaderSkillBreaker;
	public string Gacha_LeaderSkillShieldAtStart;
	public string Gacha_LeaderSkillShieldOnBreak;
	public string Gacha_LeaderSkillDualElem;
	public string Gacha_LeaderSkillPandarklet;
	public string Gacha_LeaderSkillResurrection;
	public string Gacha_LeaderSkillHealDarklets;
	public string Gacha_LeaderSkillAddShieldsAll;
	public string Gacha_LeaderSkillShieldOnBreakAll;
	/// <summary>
	/// No grid row writes the team stat columns directly. LoadText builds them from Element and
	/// Attribute fields when loading stops.
	/// </summary>
	public string Team_StatsColOne;
	public string Team_StatsColTwo;
	public string Attribute_Shield;
	public string Attribute_Heal;
	public string Attribute_Breaker;
	public string Shop_Common;
	public string Shop_Uncommon;
	public string Shop_Rare;
	public string Shop_AcquiredText;
	public string Shop_FreeBulkDarklet;
	public string Shop_DoneButtonText;
	public string Shop_Redeem;
	public string Shop_ForOneFreeMorph;
	public string Shop_BonusMorph;
	public string Shop_InsufficienCurrency;
	public string Shop_FreeMorphUsed;
	public string Shop_Info;
	public string Shop_FreeCommonAvail;
	public string Shop_FreeCommonCountdown;
	public string Shop_FreeRareAvail;
	public string Shop_FreeRareCountdown;
	public string Shop_AndBelow;
	public string Shop_Free;
	public string Shop_Stars;
	public string Shop_Darklet;
	public string DrawStart_MoveHere;
	public string DrawStart_DrawToStart;
	public string Notifications_NewMemory;
	public string Notifications_PoweredBossAvail;
	public string Notifications_OrbRunAvail;
	public string Notifications_CoreRunAvail;
	public string Notifications_XPDarkletRunAvail;
	public string Notifications_LevelUnlock;
	public string Core_Title;
	public string Core_NoneEquipped;
	public string Core_NoStatus;
	public string Core_Upgrade;
	public string Core_Unlock;
	public string Core_NoUpgradesLeft;
	public string Core_Equip;
	public string Core_VIPWarning;
	public string Core_InsufficientCurrency;
	public string Core_UnlockConfirm;
	public string Core_UpgradeConfirm;
	public string DOT_Title;
	public string DOT_NumPts;
	public string DOT_BonusShieldHeading;
	public string DOT_BreakShieldHeading;
	public string DOT_DarknessBreakHeading;
	public string DOT_DarknessBreakLimitHeading;
	public string DOT_UpcomingPowers;
	public string DOT_ViewFullList;
	public string DOT_ListOfPowers;
	public string DOT_PowerListTemplate;
	public string DOT_PowerListBonusShield;
	public string DOT_PowerListBreakShield;
	public string DOT_PowerListDarknessBreak;
	public string DOT_PowerListDarknessBreakLimit;
	public string Endless_Leaderboard;
	public string Endless_RankingDays;
	public string Endless_RankingCountdown;
	public string Endless_AddFriend;
	public string Endless_Consumables;
	public string Endless_ShieldName;
	public string Endless_ShieldDesc;
	public string Endless_PowerName;
	public string Endless_PowerDesc;
	public string Endless_SkipName;
	public string Endless_SkipDesc;
	public string Endless_DoubleGoldName;
	public string Endless_DoubleGoldDesc;
	public string Endless_DoubleAttackName;
	public string Endless_DoubleAttackDesc;
	public string Endless_InsufficientCurrency;
	public string Endless_BossTreasure;
	public string Endless_BossTreasureSubtitle;
	public string Endless_BossTreasureResetPlural;
	public string Endless_BossTreasureResetSingular;
	public string Endless_Boss;
	public string Endless_Global;
	public string Endless_Friends;
	public string PowerBoss_HP;
	public string PowerBoss_Desc;
	public string PowerBoss_Lvl;
	public string PowerBoss_BossHint;
	public string PowerBoss_Try;
	public string PowerBoss_OneTry;
	public string PowerBoss_TwoTries;
	public string PowerBoss_FiveTries;
	public string PowerBoss_Warning;
	public string PowerBoss_NoMoreBoss;
	public string PowerBoss_ResetsDaily;
	public string PowerBoss_FailedToObtain;
	public string PowerBoss_UnlockReq;
	public string PowerBoss_BossLevelUp;
	public string PowerBoss_Fight;
	public string DailyLogin_DayOne;
	public string DailyLogin_DayTwo;
	public string DailyLogin_DayThree;
	public string DailyLogin_DayFour;
	public string DailyLogin_DayFive;
	public string DailyLogin_DaySix;
	public string DailyLogin_DaySeven;
	public string DailyLogin_Desc;
	public string DailyLogin_TodayLoot;
	public string DailyLogin_DailyRewardTitle;
	public string DailyLogin_CollectReward;
	public string DailyLogin_Claimed;
	public string Rewards_Daily;
	public string Rewards_Achievements;
	public string Rewards_Special;
	public string Rewards_Progress;
	public string Rewards_RewardNum;
	public string Rewards_ClaimAll;
	public string Message_Gifts;
	public string Message_Accept;
	public string Message_Send;
	public string Message_AcceptAll;
	public string Message_Refresh;
	public string AddFriend_Title;
	public string AddFriend_SearchPlaceholder;
	public string AddFriend_Search;
	public string AddFriend_Invite;
	public string AddFriend_Share;
	public string Tutorial_DarkletMessage;

	/// <summary>
	/// Returns the graphic entry from the most recent GetRandomHint call. Read it after that call
	/// to get the entry that matches the hint just shown.
	/// </summary>
	public static string HintGraphicTex{ get{ return m_hintGraphicTex;} }
	
	/// <summary>
	/// Indexes the instance array by the current locale's integer value. Init must run first, and
	/// with two slots only locale values 0 and 1 map to an instance.
	/// </summary>
	public static SceneText Localized{ get{ return m_localizationInstances[(int)CurrLocale];} }
	
	/// <summary>
	/// Null until SetLocalization has run.
	/// </summary>
	public static string DefaultFont { get{ return m_defaultFont;} }
	/// <summary>
	/// Font size of the tooltips of menu buttons.
	/// </summary>
	public const int MENU_BUTTON_FONT_SIZE = 26;
	
	/// <summary>
	/// The locale that Localized, GetRandomHint and ConvertToPositionString all read.
	/// </summary>
	public static Localizations CurrLocale { get{ return m_localization;} }
	
	/// <summary>
	/// Must run before LoadText, Localized or GetRandomHint, because those methods index the arrays
	/// created here. Running it again replaces both arrays and discards any text and hints already
	/// loaded.
	/// </summary>
	public static void Init()
	{
		// Two slots here means LoadText reads only grid columns 3 and 4, and it ignores any later
		// columns.
		m_localizationInstances = new SceneText[2];
		m_hints = new List<string>[2];
		// Each slot gets a fresh instance with null fields and an empty hint list. LoadText can
		// then write to any slot without null checks on the container.
		for (int i = 0; i < m_localizationInstances.Length; i++)
		{
			m_localizationInstances[i] = new SceneText();
			m_hints[i] = new List<string>();
		}
	}
	
	/// <summary>
	/// Stores the locale and the default font path, then passes the locale to ResourcesManager and
	/// TextManager. The needsRefresh flag goes only to ResourcesManager.
	/// </summary>
	public static void SetLocalization(Localizations inst_localization, bool needsRefresh=false)
	{
		// Both branches assign the same path, so m_defaultFont currently does not depend on the
		// locale chosen.
		switch (inst_localization)
		{
			case Localizations.Chinese_Simplified:
				m_defaultFont = "Fonts/Hiragino Sans GB W6 x ChalkboardSE";
				break;
			default:
				m_defaultFont = "Fonts/Hiragino Sans GB W6 x ChalkboardSE";
				break;
		}
		
		// From this assignment on, Localized and the helper methods read the new slot, including
		// during the two manager calls that follow.
		m_localization = inst_localization;
		ResourcesManager.Instance.SetLocalization(inst_localization, needsRefresh);
		TextManager.Instance.SetLocalization(inst_localization);
	}
	
	/// <summary>
	/// Maps a world to its loaded element name. WorldElements.Wind reads the Element_Air field, and
	/// a value with no case returns an empty string rather than null.
	/// </summary>
	public static string GetLocalizedElemName(WorldElements world)
	{
		switch (world)
		{
			case WorldElements.Dark: 		return SceneText.Localized.Element_Dark;
			case WorldElements.Earth: 		return SceneText.Localized.Element_Earth;
			case WorldElements.Fire: 		return SceneText.Localized.Element_Fire;
			case WorldElements.Ice: 		return SceneText.Localized.Element_Ice;
			case WorldElements.Lightning: 	return SceneText.Localized.Element_Lightning;
			case WorldElements.Magma: 		return SceneText.Localized.Element_Magma;
			case WorldElements.Mud: 		return SceneText.Localized.Element_Mud;
			case WorldElements.Water: 		return SceneText.Localized.Element_Water;
			// Wind worlds are labeled with the Air element text, because there is no Element_Wind
			// field.
			case WorldElements.Wind: 		return SceneText.Localized.Element_Air;
			case WorldElements.Tutorial: 	return SceneText.Localized.Element_Tutorial;
		}
		return "";
	}
	
	/// <summary>
	/// Same mapping for component elements. This enum has no Tutorial case here, so any value
	/// outside the nine listed returns an empty string.
	/// </summary>
	public static string GetLocalizedElemName(ComponentSettings.EnumElements elem)
	{
		switch (elem)
		{
			case ComponentSettings.EnumElements.Dark: 		return SceneText.Localized.Element_Dark;
			case ComponentSettings.EnumElements.Earth: 		return SceneText.Localized.Element_Earth;
			case ComponentSettings.EnumElements.Fire: 		return SceneText.Localized.Element_Fire;
			case ComponentSettings.EnumElements.Ice: 		return SceneText.Localized.Element_Ice;
			case ComponentSettings.EnumElements.Lightning: 	return SceneText.Localized.Element_Lightning;
			case ComponentSettings.EnumElements.Magma: 		return SceneText.Localized.Element_Magma;
			case ComponentSettings.EnumElements.Mud: 		return SceneText.Localized.Element_Mud;
			case ComponentSettings.EnumElements.Water:	 	return SceneText.Localized.Element_Water;
			case ComponentSettings.EnumElements.Wind: 		return SceneText.Localized.Element_Air;
		}
		return "";
	}
	
	/// <summary>
	/// Returns the boss character name for a world element. Tutorial and any unlisted value fall
	/// through to a fixed English error string, which is not localized.
	/// </summary>
	public static string GetBossName(WorldElements elem)
	{
		switch (elem)
		{
		case WorldElements.Dark:		return Localized.Character_DominusDark;		
		case WorldElements.Earth:		return Localized.Character_RichterElf;		
		case WorldElements.Fire:		return Localized.Character_Queenferno;		
		case WorldElements.Wind:		return Localized.Character_CycloneKing;		
		case WorldElements.Water:		return Localized.Character_MaestraMaelstrom;		
		case WorldElements.Magma:		return Localized.Character_Volcanicus;		
		case WorldElements.Ice:			return Localized.Character_Fimbulwinter;		
		case WorldElements.Mud:			return Localized.Character_LordLandslide;		
		case WorldElements.Lightning:	return Localized.Character_ElectricEmperor;
		}
		
		// This literal comes back as a normal return value, so a caller that shows it puts this
		// text on screen.
		return "Error: Invalid world";
	}
	
	/// <summary>
	/// Maps each System.DayOfWeek value to its loaded weekday name. The seven cases cover the whole
	/// enum, so the final empty return is reached only by a cast value outside it.
	/// </summary>
	public static string GetDayName(System.DayOfWeek day)
	{
		switch (day)
		{
		case System.DayOfWeek.Monday:		return Localized.DailyDungeon_Monday;
		case System.DayOfWeek.Tuesday:		return Localized.DailyDungeon_Tuesday;
		case System.DayOfWeek.Wednesday:	return Localized.DailyDungeon_Wednesday;
		case System.DayOfWeek.Thursday:		return Localized.DailyDungeon_Thursday;
		case System.DayOfWeek.Friday:		return Localized.DailyDungeon_Friday;
		case System.DayOfWeek.Saturday:		return Localized.DailyDungeon_Saturday;
		case System.DayOfWeek.Sunday:		return Localized.DailyDungeon_Sunday;
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Picks a random loaded hint for the current locale and records the paired graphic entry as a
	/// side effect. The current locale's list needs at least one hint. With an empty list the index
	/// is 0 and lst[0] throws.
	/// </summary>
	public static string GetRandomHint()
	{
		// Uses the raw m_localization value as the slot index, the same rule that Localized
		// follows.
		var lst = m_hints[(int)m_localization];
		// The integer overload of Random.Range excludes its maximum. With three hints it returns
		// 0, 1 or 2, and with zero hints it returns 0.
		int i = Random.Range(0, lst.Count);
		// Storing the graphic before returning lets HintGraphicTex match the hint this call
		// returns.
		m_hintGraphicTex = HINT_GRAPHIC_STRINGS[i];
		return lst[i];
	}

	/// <summary>
	/// Builds an ordinal label such as 1st or 22nd, but only for English. Other locales get just
	/// the digits, because the suffix fields are English-only forms.
	/// </summary>
	public static string ConvertToPositionString(int pos)
	{
		if (m_localization == Localizations.English)
		{
			// Checks the tens digit so that 11, 12 and 13 take the th suffix. For 112, 112 % 100 =
			// 12 and 12 / 10 = 1, so the result is 112 plus General_th. For 21, 21 / 10 = 2 and
			// the check fails.
			if ((pos % 100)/10 == 1)
			{
				return pos + Localized.General_th;
			}
			
			// Picks the suffix from the units digit. For 23, 23 % 10 = 3 gives General_rd. For 40,
			// the result 0 falls to General_th. A negative pos gives a negative remainder, which
			// also lands on the default th branch.
			int posMod = (pos % 10);
			switch(posMod)
			{
			case 1:
				return pos + Localized.General_st;
				
			case 2:
				return pos + Localized.General_nd;
				
			case 3:
				return pos + Localized.General_rd;
				
			default:
				return pos + Localized.General_th;
				
			}
		}
		// Outside English, the number appears with no suffix.
		return pos.ToString();
	}
#region Composite Strings
	
	//Menu HUD
	
	public string MenuHUD_BgmOff{get{return MenuHUD_Bgm + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_Off;}}
	
	/// <summary>
	/// Joins label, space, colon, space and state from loaded fields on every read. A change to any
	/// of those fields shows up at once, and a null part joins as an empty string.
	/// </summary>
	public string MenuHUD_BgmOn{get{return MenuHUD_Bgm + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_On;}}
	
	public string MenuHUD_SfxOff{get{return MenuHUD_Sfx + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_Off;}}
	
	public string MenuHUD_SfxOn{get{return MenuHUD_Sfx + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_On;}}
	
	/// <summary>
	/// The same pattern as the BGM and SFX toggles, built on the double-tap-to-draw label.
	/// </summary>
	public string MenuHUD_DoubleTapToDrawOn{get{return MenuHUD_DoubleTapToDraw + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_On;}}
	
	public string MenuHUD_DoubleTapToDrawOff{get{return MenuHUD_DoubleTapToDraw + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_Off;}}
	
	//In Game
	
	public string InGame_QuitConfirm{get{return InGame_Quit + Punctuation_QuestionMark;}}
	
	/// <summary>
	/// Builds the continue prompt from InGame_Resume, not from InGame_ContinueText, with a question
	/// mark added.
	/// </summary>
	public string InGame_ContinueConfirm{get{return InGame_Resume + Punctuation_QuestionMark;}}
	
	/// <summary>
	/// Adds an exclamation mark to the defeat label to make the result title.
	/// </summary>
	public string InGame_DefeatTitle{get{return InGame_Defeat + Punctuation_Exclaimation;}}
#endregion
	
	/// <summary>
	/// Fills every locale instance from a grid of rows and columns. A non-empty column-0 cell
	/// starts a group, and each later row with an empty column 0 counts as the next position in
	/// that group. Columns 3 and 4 hold the text for slots 0 and 1, and columns 1 and 2 are never
	/// read. Row 0 is skipped as a header. Loading stops at the first column-0 cell that cannot be
	/// parsed, or after the last row, and the team stat columns are built at that point.
	/// </summary>
	public static void LoadText(string[][] grid)
	{
		// Data rows that come before any group header fall under None. The switch has no None
		// case, so they are read and then dropped.
		TextGroups currTextGroup = TextGroups.None;
		// Position of the current row inside its group. It is set to -1 on the header row so that
		// the first row after the header counts as 0.
		int ctr = 0;
		
		// Set when a group header fails to parse. It makes the outer loop stop after building the
		// stat columns, so rows below the bad header are never loaded.
		bool formattingError = false;
		// Starts at 1, which skips row 0. A grid with one row or fewer never enters the loop, and
		// then the team stat columns are not built either.
		for (int i = 1; i < grid.Length; i++) 
		{
			// A row with no cells does nothing, and it does not advance ctr.
			for (int j = 0; j < grid[i].Length; j++)
			{
				// A non-empty first cell marks a new group. A null cell also passes this test, and
				// Split then throws inside the try, so it counts as a formatting error.
				if (j == 0 && grid[i][j] != string.Empty)
				{
					try
					{
						// Turns spaces into underscores to match the enum member names. For
						// example, "Main Menu" becomes "Main_Menu". A double space leaves an empty
						// piece, as in "Main__Menu", and that name does not parse.
						string[] subStrs = grid[i][j].Split(' ');
						string parsedString = subStrs[0];
						for(int k = 1; k < subStrs.Length; k++)
						{
							parsedString += "_" + subStrs[k];
						}
						
						// The parse ignores case, so "main menu" also resolves to Main_Menu.
						// Enum.Parse also accepts a numeric string and returns that numeric value,
						// even when no member has it.
						TextGroups grp = (TextGroups)System.Enum.Parse(typeof(TextGroups), parsedString, true);
						currTextGroup = grp;
						// The header row's own locale cells are still read with ctr at -1. No
						// group has a case for -1, so those cells are ignored, except in the hints
						// group, which does not check ctr.
						ctr = -1;
					}
					catch (System.SystemException)
					{
						// Enum.Parse reports an unknown name with ArgumentException, which derives
						// from SystemException, so a bad header lands here. The break leaves only
						// the column loop, and the check after it ends the whole load.
						formattingError = true;
						break;
					}
				}
				else if (j == 0 && grid[i][j] == string.Empty)
				{
					// Only rows with an empty first cell advance the position. Inserting or
					// deleting a row in the sheet therefore shifts every later field in that
					// group.
					ctr++;
				}
				else if (j > 2 && (j - 3) < m_localizationInstances.Length)
				{
					// Column 3 feeds slot 0 and column 4 feeds slot 1. The enum value for each
					// locale has to match this column order, or Localized will return the other
					// language.
					SceneText lc = m_localizationInstances[j - 3];
					string val = grid[i][j];
					// Turns the two-character sequence backslash-n in a cell into a real newline.
					// This lets a single-line sheet cell hold multi-line text.
					val = val.Replace("\\n", "\n");
					
					// Each group's inner switch ties a row position to a field. Positions with no
					// case are ignored, and positions with an empty case are kept as placeholders
					// so that later rows keep their numbers.
					switch(currTextGroup)
					{
						case TextGroups.Main_Menu:
						{
							switch(ctr)
							{
								case 0: lc.MainMenu_ConnectingToServer = val; break;
								case 1: lc.MainMenu_CheckingPatchData = val; break;
								case 2: lc.MainMenu_CheckingLoginCredentials = val; break;
								case 3: lc.MainMenu_LoggingUserIntoServer = val; break;
								
								case 4: lc.MainMenu_FetchingUserData = val; break;
								case 5: lc.MainMenu_FetchingFriendsData = val; break;
								case 6: lc.MainMenu_RetrievingServerSaveData = val; break;
								case 7: lc.MainMenu_Loading = val; break;
								case 8: lc.MainMenu_TapToStart = val; break;
								case 9: lc.MainMenu_LogInVia = val; break;
								
								case 10: lc.MainMenu_ServerTimeOut = val; break;
								case 11: lc.MainMenu_FailedToConnect = val; break;
								case 12: lc.MainMenu_LoginError = val; break;
								case 13: lc.MainMenu_UserExists = val; break;
								case 14: lc.MainMenu_TryAgain = val; break;
								case 15: lc.MainMenu_CantConnectToInternet = val; break;
								
								case 16: lc.MainMenu_UpdateRequired = val; break;
								case 17: lc.MainMenu_UpdateMessage = val; break;
								// Position 18 fills MainMenu_MB, and PlayAsGuest follows at 19.
								// Sheet order here differs from the field declaration order, so
								// check the sheet when moving entries.
								case 18: lc.MainMenu_MB = val; break;
								case 19: lc.MainMenu_PlayAsGuest = val; break;
								case 20: lc.MainMenu_InternetConnectionRequired = val; break;
								case 21: lc.MainMenu_OutdatedVersionWarning = val; break;
								case 22: lc.MainMenu_ServerMaintenenceNotice = val; break;
								case 23: lc.MainMenu_PatchFailureInsufficientDiskSpace = val; break;
							}
						}break;
						
						case TextGroups.Menu_HUD:
						{
							switch(ctr)
							{
								case 0: lc.MenuHUD_Abilities = val; break;
                                case 1: lc.MenuHUD_Morph = val; break;
								case 2: lc.MenuHUD_Team = val; break;
								case 3: lc.MenuHUD_Memories = val; break;
								case 4: lc.MenuHUD_Settings = val; break;
								// The Menu_HUD group also supplies General_Rewards at position 5,
								// so the General group does not set that field.
								case 5: lc.General_Rewards = val; break;
								case 6: lc.MenuHUD_Mail = val; break;
							}
						}break;
						
						case TextGroups.VIP:
						{
							switch(ctr)
							{
								case 0: lc.VIP_Warning = val; break;
								case 1: lc.VIP_Requirement = val; break;
								case 2: lc.VIP_PurchaseCount = val; break;
								case 3: lc.VIP_TierNameOne = val; break;
								case 4: lc.VIP_TierOneSpecialOne = val; break;
								case 5: lc.VIP_TierNameTwo = val; break;
								case 6: lc.VIP_TierTwoSpecialOne = val; break;
								case 7: lc.VIP_TierNameThree = val; break;
								case 8: lc.VIP_TierThreeSpecialOne = val; break;
								case 9: lc.VIP_TierNameFour = val; break;
								case 10: lc.VIP_TierFourSpecialOne = val; break;
								// Positions 11 to 15 of the VIP group fill cash shop bundle names,
								// not VIP fields.
								case 11: lc.CashShop_CorePartBundle = val; break;
								case 12: lc.CashShop_OrbBundle = val; break;
								case 13: lc.CashShop_SmallXpDarkletBundle = val; break;
								case 14: lc.CashShop_MedXpDarkletBundle = val; break;
								case 15: lc.CashShop_LargeXpDarkletBundle = val; break;
								case 16: lc.VIP_Claim = val; break;
								case 17: lc.VIP_Claimed = val; break;
								case 18: lc.VIP_TopUp = val; break;
								case 19: lc.VIP_TierUnlockPopupMessage = val; break;
							}
						}break;
						
						case TextGroups.Messages:
						{
							switch(ctr)
							{
								case 0: lc.Message_Accept = val; break;
								case 1: lc.Message_Send = val; break;
								case 2: lc.Message_AcceptAll = val; break;
								case 3: lc.Message_Refresh = val; break;
							}
						}break;
						
						case TextGroups.Cash_Shop:
						{
							switch(ctr)
							{
								case 0: lc.CashShop_BestValue = val; break;
								case 1: lc.CashShop_Purchase = val; break;
								case 2: lc.CashShop_PremiumConfirmMessage = val; break;
								case 3: lc.CashShop_PremiumConfirmTitle = val; break;
								case 4: lc.CashShop_Disabled = val; break;
							}
						}break;
						
						case TextGroups.Purchase_Aether:
						{
							switch(ctr)
							{
								case 0: lc.CashShop_PremiumTitle = val; break;
								case 1: lc.CashShop_PremiumBundleFree = val; break;
								case 2: lc.CashShop_PremiumBundleOne = val; break;
								case 3: lc.CashShop_PremiumBundleTwo = val; break;
								case 4: lc.CashShop_PremiumBundleThree = val; break;
								case 5: lc.CashShop_PremiumBundleFour = val; break;
								case 6: lc.CashShop_PremiumBundleFive = val; break;
								case 7: lc.CashShop_FirstPurchaseOffer = val; break;
								case 8: lc.CashShop_DoublePremiumSuffix = val; break;
								case 9: lc.CashShop_DoublePremiumDesc = val; break;
							}
						}break;
						
						case TextGroups.Purchase_Elemateria_Orbs:
						{
							switch(ctr)
							{
								case 0: lc.CashShop_NonPremiumTitle = val; break;
								case 1: lc.CashShop_NonPremiumBundleFree = val; break;
								case 2: lc.CashShop_NonPremiumBundleOne = val; break;
								case 3: lc.CashShop_NonPremiumBundleTwo = val; break;
								case 4: lc.CashShop_NonPremiumBundleThree = val; break;
								case 5: lc.CashShop_InsufficientPremium = val; break;
							}
						}break;
						
						case TextGroups.Challenges:
						{
							switch(ctr)
							{
								// Positions 0 to 4 of the Challenges group fill the main menu mode
								// names, including MainMenu_StoryMode at position 4.
								case 0: lc.MainMenu_Challenges = val; break;
								case 1: lc.MainMenu_BossRush = val; break;
								case 2: lc.MainMenu_PoweredBoss = val; break;
								case 3: lc.MainMenu_DailyDungeon = val; break;
								case 4: lc.MainMenu_StoryMode = val; break;
							}
						}break;
						
						case TextGroups.Lucky_Wheel:
						{
							switch(ctr)
							{
								case 0: lc.LuckyWheel_Title = val; break;
								case 1: lc.LuckyWheel_TapToRoll= val; break;
								case 2: lc.LuckyWheel_NextRollCountdown = val; break;
								case 3: lc.LuckyWheel_PrizesResetEveryday = val; break;
								case 4: lc.LuckyWheel_Roll = val; break;
								case 5: lc.LuckyWheel_ForOneFreeRoll = val; break;
							}
						}break;
						
						case TextGroups.Endless_Mode:
						{
							switch(ctr)
							{
								case 0: lc.Endless_Leaderboard = val; break;
								case 1: lc.Endless_RankingDays = val; break;
								case 2: lc.Endless_RankingCountdown = val; break;
								case 3: lc.Endless_AddFriend = val; break;
								// Positions 4 to 7 of the Endless_Mode group fill AddFriend
								// fields, placed between the leaderboard labels and the
								// consumables.
								case 4: lc.AddFriend_SearchPlaceholder = val; break;
								case 5: lc.AddFriend_Search = val; break;
								case 6: lc.AddFriend_Invite = val; break;
								case 7: lc.AddFriend_Share = val; break;
								
								case 8: lc.Endless_Consumables = val; break;
								case 9: lc.Endless_ShieldName = val; break;
								case 10: lc.Endless_ShieldDesc = val; break;
								case 11: lc.Endless_PowerName = val; break;
								case 12: lc.Endless_PowerDesc = val; break;
								case 13: lc.Endless_SkipName = val; break;
								case 14: lc.Endless_SkipDesc = val; break;
								case 15: lc.Endless_DoubleGoldName = val; break;
								case 16: lc.Endless_DoubleGoldDesc = val; break;
								case 17: lc.Endless_DoubleAttackName = val; break;
								case 18: lc.Endless_DoubleAttackDesc = val; break;
								
								case 19: lc.Endless_InsufficientCurrency = val; break;
								
								case 20: lc.Endless_BossTreasure = val; break;
								case 21: lc.Endless_BossTreasureSubtitle = val; break;
								case 22: lc.Endless_BossTreasureResetPlural = val; break;
								case 23: lc.Endless_BossTreasureResetSingular = val; break;
								
								
								case 24: lc.Endless_Boss = val; break;
								case 25: lc.Endless_Global = val; break;
								case 26: lc.Endless_Friends = val; break;
							}
						}break;
						
						case TextGroups.Powered_Boss:
						{
							switch(ctr)
							{
								case 0: lc.PowerBoss_Desc = val; break;
								case 1: lc.PowerBoss_Lvl = val; break;
								case 2: lc.PowerBoss_BossHint = val; break;
								case 3: lc.PowerBoss_Try = val; break;
								case 4: lc.PowerBoss_OneTry = val; break;
								case 5: lc.PowerBoss_TwoTries = val; break;
								case 6: lc.PowerBoss_FiveTries = val; break;
								case 7: lc.PowerBoss_NoMoreBoss = val; break;
								case 8: lc.PowerBoss_ResetsDaily = val; break;
								case 9: lc.PowerBoss_FailedToObtain = val; break;
								case 10: lc.PowerBoss_UnlockReq = val; break;
								case 11: lc.PowerBoss_BossLevelUp = val; break;
								case 12: lc.PowerBoss_Fight = val; break;
								case 13: lc.PowerBoss_Warning = val; break;
								case 14: lc.PowerBoss_HP = val; break;
							}
						}break;
						
						case TextGroups.Daily_Loot_Run:
						{
							switch(ctr)
							{
								case 0: lc.DailyDungeon_SelectMode = val; break;
								case 1: lc.DailyDungeon_TriesLeft = val; break;
								case 2: lc.DailyDungeon_UnlockReq = val; break;
								case 3: lc.DailyDungeon_AvailOn = val; break;
								
								case 4: lc.DailyDungeon_Monday = val; break;
								case 5: lc.DailyDungeon_Tuesday = val; break;
								case 6: lc.DailyDungeon_Wednesday = val; break;
								case 7: lc.DailyDungeon_Thursday = val; break;
								case 8: lc.DailyDungeon_Friday = val; break;
								case 9: lc.DailyDungeon_Saturday = val; break;
								case 10: lc.DailyDungeon_Sunday = val; break;
								
								case 11: lc.DailyDungeon_XPRun = val; break;
								case 12: lc.DailyDungeon_XPDesc = val; break;
								case 13: lc.DailyDungeon_SelectTier = val; break;
								case 14: lc.DailyDungeon_FirstTier = val; break;
								case 15: lc.DailyDungeon_Easy = val; break;
								case 16: lc.DailyDungeon_XPEasy = val; break;
								case 17: lc.DailyDungeon_Cost = val; break;
								
								case 18: lc.DailyDungeon_SecondTier = val; break;
								case 19: lc.DailyDungeon_Medium = val; break;
								case 20: lc.DailyDungeon_XPMed = val; break;
								
								case 21: lc.DailyDungeon_ThirdTier = val; break;
								case 22: lc.DailyDungeon_Hard = val; break;
								case 23: lc.DailyDungeon_XPHard = val; break;
								
								case 24: lc.DailyDungeon_OrbRun = val; break;
								case 25: lc.DailyDungeon_OrbDesc = val; break;
								case 26: lc.DailyDungeon_OrbEasy = val; break;
								case 27: lc.DailyDungeon_OrbMed = val; break;
								case 28: lc.DailyDungeon_OrbHard = val; break;
								
								case 29: lc.DailyDungeon_CoreRun = val; break;
								case 30: lc.DailyDungeon_CoreDesc = val; break;
								case 31: lc.DailyDungeon_CoreEasy = val; break;
								case 32: lc.DailyDungeon_CoreMed = val; break;
								case 33: lc.DailyDungeon_CoreHard = val; break;
							}
						}break;
						
						case TextGroups.Ability_Core:
						{
							switch(ctr)
							{
								case 0: lc.Core_Title = val; break;
								case 1: lc.Core_NoStatus = val; break;
								case 2: lc.Core_Upgrade = val; break;
								case 3: lc.Core_Unlock = val; break;
								// Position 4 of this group is a placeholder that is read and
								// dropped. Removing this row from the sheet would shift Core_Equip
								// and everything after it up by one.
								case 4: break;
								case 5: lc.Core_Equip = val; break;
								case 6: lc.Core_NoneEquipped = val; break;
								case 7: lc.Core_VIPWarning = val; break;
								case 8: lc.Core_InsufficientCurrency = val; break;
								case 9: lc.Core_UnlockConfirm = val; break;
								case 10: lc.Core_UpgradeConfirm = val; break;
								case 11: lc.Core_NoUpgradesLeft = val; break;
							}
						}break;
						
						case TextGroups.DOT:
						{
							switch(ctr)
							{
								case 0: lc.DOT_Title = val; break;
								case 1: lc.DOT_NumPts = val; break;
								case 2: lc.DOT_BonusShieldHeading = val; break;
								case 3: lc.DOT_BreakShieldHeading = val; break;
								case 4: lc.DOT_DarknessBreakHeading = val; break;
								case 5: lc.DOT_DarknessBreakLimitHeading = val; break;
								case 6: lc.DOT_UpcomingPowers = val; break;
								case 7: lc.DOT_ViewFullList = val; break;
								case 8: lc.DOT_ListOfPowers = val; break;
								case 9: lc.DOT_PowerListTemplate = val; break;
								case 10: lc.DOT_PowerListBonusShield = val; break;
								case 11: lc.DOT_PowerListDarknessBreak = val; break;
								// Position 11 of the DOT group fills the darkness-break entry and
								// position 12 the break-shield entry, the reverse of the heading
								// order at positions 3 and 4.
								case 12: lc.DOT_PowerListBreakShield = val; break;
								case 13: lc.DOT_PowerListDarknessBreakLimit = val; break;
							}
						}break;
						
						case TextGroups.Morph:
						{
							switch(ctr)
							{
								case 0: lc.Shop_Info = val; break;
								case 1: lc.Shop_FreeCommonAvail = val; break;
								case 2: lc.Shop_FreeCommonCountdown = val; break;
								case 3: lc.Shop_FreeRareAvail = val; break;
								case 4: lc.Shop_FreeRareCountdown = val; break;
								case 5: lc.Shop_AndBelow = val; break;
								case 6: lc.Shop_Free = val; break;
								case 7: lc.Shop_Common = val; break;
								case 8: lc.Shop_Uncommon = val; break;
								case 9: lc.Shop_Rare = val; break;
								case 10: lc.Shop_DoneButtonText = val; break;
								case 11: lc.Shop_Stars = val; break;
								case 12: lc.Shop_InsufficienCurrency = val; break;
								case 13: lc.Shop_FreeMorphUsed = val; break;
								case 14: lc.Shop_Darklet = val; break;
								case 15: lc.Shop_AcquiredText = val; break;
								case 16: lc.Shop_FreeBulkDarklet = val; break;
								case 17: lc.Shop_BonusMorph = val; break;
								case 18: lc.Shop_Redeem = val; break;
								case 19: lc.Shop_ForOneFreeMorph = val; break;
							}
						}break;
						
						case TextGroups.Team:
						{
							switch(ctr)
							{
								case 0: lc.Gacha_SearchBy = val; break;
								case 1: lc.Gacha_LVL = val; break;
								case 2: lc.Gacha_Rarity = val; break;
								case 3: lc.Gacha_XP = val; break;
								case 4: lc.Gacha_Selected = val; break;
								// Position 5 is a placeholder that keeps General_Select at 6. The
								// General group also writes General_Select, and the later row in
								// the grid wins.
								case 5: break;
								case 6: lc.General_Select = val; break;
								case 7: lc.Gacha_FullTeamWarning = val; break;
								case 8: lc.Gacha_Edit = val; break;
								case 9: lc.Gacha_SlotsRemaining = val; break;
								case 10: lc.DarkletBrowser_SelectOne = val; break;
								case 11: lc.DarkletBrowser_SelectMult = val; break;
								case 12: lc.DarkletBrowser_SelectSale = val; break;
								case 13: lc.DarkletBrowser_SelectEvol = val; break;
								case 14: lc.Gacha_SellConfirmMsg = val; break;
								case 15: lc.Gacha_SellPrice = val; break;
							}
						}break;
						
						case TextGroups.Darklet_Profile:
						{
							switch(ctr)
							{
								case 0: lc.Gacha_Leader = val; break;
								case 1: lc.Gacha_LeaderSkill = val; break;
								case 2: lc.Gacha_NoLeaderSkill = val; break;
								case 3: lc.Attribute_Shield = val; break;
								case 4: lc.Attribute_Heal = val; break;
								case 5: lc.Attribute_Breaker = val; break;
								case 6: lc.Gacha_SetLeader = val; break;
								case 7: lc.Gacha_Swap = val; break;
								case 8: lc.Gacha_LevelUp = val; break;
								case 9: lc.Gacha_Evolve = val; break;
								case 10: lc.Gacha_Sell = val; break;
								case 11: lc.Gacha_Fav = val; break;
								case 12: lc.Gacha_Unfav = val; break;
								case 13: lc.Gacha_Deselect = val; break;
								case 14: lc.Gacha_Replace = val; break;
								case 15: lc.Gacha_FinalForm = val; break;
							}
						}break;
						
						case TextGroups.Darklet_Level_Up:
						{
							switch(ctr)
							{
								case 0: lc.Gacha_MaxLevel = val; break;
								case 1: lc.Gacha_LevelUpText = val; break;
								case 2: lc.Gacha_LevelUpConfirmation = val; break;
								// Positions 3 to 8 and 13 to 15 of this group assign nothing. They
								// only hold their places so that Gacha_Requires stays at 9 and the
								// warnings stay at 11 and 12.
								case 3: break;
								case 4: break;
								case 5: break;
								case 6: break;
								case 7: break;
								case 8: break;
								case 9: lc.Gacha_Requires = val; break;
								case 10: lc.Gacha_MassSelect = val; break;
								case 11: lc.Gacha_EvolveWarning = val; break;
								case 12: lc.Gacha_GoldWarning = val; break;
								case 13: break;
								case 14: break;
								case 15: break;
							}
						}break;
						
						case TextGroups.World_Map:
						{
							switch(ctr)
							{
								case 0: lc.WorldMap_StageRewards = val; break;
								case 1: lc.WorldMap_CrownConditions = val; break;
								case 2: lc.WorldMap_CrownCondOne = val; break;
								case 3: lc.WorldMap_CrownCondTwo = val; break;
								case 4: lc.WorldMap_CrownCondThree = val; break;
								case 5: lc.WorldMap_ChanceToGet = val; break;
								case 6: lc.WorldMap_Stage = val; break;
								case 7: lc.WorldMap_Auto = val; break;
								// General_Play loads from the World_Map group at position 8, not
								// from the General group.
								case 8: lc.General_Play = val; break;
								case 9: lc.WorldMap_Tips = val; break;
								case 10: lc.WorldMap_StageIntel = val; break;
								case 11: lc.WorldMap_InsufficientPower = val; break;
								case 12: lc.WorldMap_SureToProceed = val; break;
								case 13: lc.WorldMap_StrongEnough = val; break;
								case 14: lc.WorldMap_Proceed = val; break;
								case 15: lc.Legend_Title = val; break;
								case 16: lc.Legend_PowerReady = val; break;
								case 17: lc.Legend_PowerTooWeak = val; break;
								case 18: lc.Legend_StageDifficulty = val; break;
								case 19: lc.Legend_BonusPower = val; break;
								case 20: lc.Legend_SuperEffectiveForThisStage = val; break;
								// WorldMap_EnemyPower sits at position 21 inside the Legend run of
								// this group.
								case 21: lc.WorldMap_EnemyPower = val; break;
								case 22: lc.Legend_RequiredPowerTooltip = val; break;
								case 23: lc.Legend_EnemyDefence = val; break;
								case 24: lc.Legend_YourPower = val; break;
								case 25: lc.Legend_DoubleDamageReminder = val; break;
								case 26: lc.Legend_NormalDamage = val; break;
								case 27: lc.Legend_GoodDamage = val; break;
								case 28: lc.Legend_GreatDamage = val; break;
								case 29: lc.Legend_ExcellentDamage = val; break;
								case 30: lc.Legend_ExtremeDamage = val; break;
								case 31: lc.Legend_NormalDamageTooltip = val; break;
								case 32: lc.Legend_GoodDamageTooltip = val; break;
								case 33: lc.Legend_GreatDamageTooltip = val; break;
								case 34: lc.Legend_ExcellentDamageTooltip = val; break;
								case 35: lc.Legend_ExtremeDamageTooltip = val; break;
							}
						}break;
						
						case TextGroups.In_Game:
						{
							switch(ctr)
							{
								case 0: lc.InGame_Multiplier = val; break;
								case 1: lc.InGame_YouHaveReceived = val; break;
								case 2: lc.InGame_PowersAvailTitle = val; break;
								case 3: lc.InGame_PowersAvailDesc = val; break;
								case 4: lc.InGame_ScoreDisplayMillion = val; break;
								case 5: lc.InGame_ScoreDisplayBillion = val; break;
								case 6: lc.InGame_ScoreDisplayTrillion = val; break;
                            }
						}break;
						
						case TextGroups.End_Game:
						{
							switch(ctr)
							{
								case 0: lc.InGame_VictoryTitle = val; break;
								case 1: lc.InGame_ScoreTitle = val; break;
								case 2: lc.InGame_Congrats = val; break;
								case 3: lc.InGame_FirstClearText = val; break;
								case 4: lc.InGame_Results = val; break;
								case 5: lc.InGame_Defeat = val; break;
								case 6: lc.InGame_NewCrownRewardText = val; break;
								case 7: lc.InGame_AllCrownRewardText = val; break;
							}
						}break;
						
						case TextGroups.Pause:
						{
							switch(ctr)
							{
								case 0: lc.InGame_PauseGame = val; break;
								case 1: lc.InGame_Resume = val; break;
								case 2: lc.InGame_Quit = val; break;
								case 3: lc.InGame_ContinueText = val; break;
								case 4: lc.InGame_LevelSelect = val; break;
								case 5: lc.InGame_Exit = val; break;
								case 6: lc.InGame_Retry = val; break;
								case 7: lc.InGame_OneFreeContinue = val; break;
								case 8: lc.InGame_InsufficientAether = val; break;
							}
						}break;
						
						case TextGroups.Rewards:
						{
							switch(ctr)
							{
								case 0: lc.Rewards_Daily = val; break;
								case 1: lc.Rewards_Achievements = val; break;
								case 2: lc.Rewards_Special = val; break;
								case 3: lc.Rewards_Progress = val; break;
								case 4: lc.Rewards_RewardNum = val; break;
								case 5: lc.Rewards_ClaimAll = val; break;
								case 6: lc.Message_Gifts = val; break;
							}
						}break;
						
						case TextGroups.Log_In:
						{
							switch(ctr)
							{
								case 0: lc.DailyLogin_Desc = val; break;
								case 1: lc.DailyLogin_TodayLoot = val; break;
								case 2: lc.DailyLogin_DailyRewardTitle = val; break;
								case 3: lc.DailyLogin_CollectReward = val; break;
								case 4: lc.DailyLogin_Claimed = val; break;
								case 5: lc.DailyLogin_DayOne = val; break;
								case 6: lc.DailyLogin_DayTwo = val; break;
								case 7: lc.DailyLogin_DayThree = val; break;
								case 8: lc.DailyLogin_DayFour = val; break;
								case 9: lc.DailyLogin_DayFive = val; break;
								case 10: lc.DailyLogin_DaySix = val; break;
								case 11: lc.DailyLogin_DaySeven = val; break;
							}
						}break;
						
						case TextGroups.Announcements_and_Events:
						{
							switch(ctr)
							{
								case 0: lc.General_Announcements = val; break;
								case 1: lc.General_Events = val; break;
							}
						}break;
						
						case TextGroups.Buy_Energy:
						{
							switch(ctr)
							{
								case 0: lc.BuyEnergy_Title = val; break;
								case 1: lc.BuyEnergy_Countdown = val; break;
								case 2: lc.BuyEnergy_PurchaseDesc = val; break;
								case 3: lc.BuyEnergy_InsuffientEnergy = val; break;
								case 4: lc.BuyEnergy_FreeAdsAPText = val; break;
								case 5: lc.BuyEnergy_NumChancesRemaining = val; break;
								case 6: lc.BuyEnergy_PurchaseWaitWarning = val; break;
							}
						}break;
						
						case TextGroups.General:
						{
							switch(ctr)
							{
								case 0: lc.General_Loading = val; break;
								case 1: lc.General_HintTitle = val; break;
								case 2: lc.General_Elemateria = val; break;
								case 3: lc.General_Premium = val; break;
								case 4: lc.General_Orbs = val; break;
								case 5: lc.General_CorePart = val; break;
								case 6: lc.General_Energy = val; break;
								// Position 7 of the General group fills Element_Tutorial.
								// GetLocalizedElemName returns it for the tutorial world.
								case 7: lc.Element_Tutorial = val; break;
								case 8: lc.General_Warning = val; break;
								case 9: lc.General_Notice = val; break;
								case 10: lc.General_OK = val; break;
								case 11: lc.General_Select = val; break;
								case 12: lc.General_Confirm = val; break;
								case 13: lc.General_Cancel = val; break;
								case 14: lc.Punctuation_Colon = val; break;
								case 15: lc.Punctuation_QuestionMark = val; break;
								case 16: lc.Punctuation_Comma = val; break;
								case 17: lc.Punctuation_FullStop = val; break;
								case 18: lc.Punctuation_Exclaimation = val; break;
								// Punctuation_Space comes at position 19, after the other marks.
								// The composite properties use it on both sides of the colon.
								case 19: lc.Punctuation_Space = val; break;
								case 20: lc.General_And = val; break;
								// Positions 21, 24 and 25 of the General group are placeholders
								// that keep the later positions aligned.
								case 21: break;
								case 22: lc.General_Crystal = val; break;
								case 23: lc.General_UnitCounter = val; break;
								case 24: break;
								case 25: break;
								case 26: lc.General_Share = val; break;
								case 27: lc.General_WatchAVid = val; break;
								case 28: lc.General_Acquired = val; break;
								// These four suffix rows supply the strings that
								// ConvertToPositionString appends in English.
								case 29: lc.General_st = val; break;
								case 30: lc.General_nd = val; break;
								case 31: lc.General_rd = val; break;
								case 32: lc.General_th = val; break;
								case 33: lc.General_Next = val; break;
								case 34: lc.General_Back = val; break;
								case 35: lc.General_Start = val; break;
								case 36: lc.General_Save = val; break;
								case 37: lc.General_Close = val; break;
							}
						}break;
						
						case TextGroups.Settings:
						{
							switch(ctr)
							{
								case 0: lc.MenuHUD_Bgm = val; break;
								case 1: lc.MenuHUD_Sfx = val; break;
								case 2: lc.MenuHUD_On = val; break;
								case 3: lc.MenuHUD_Off = val; break;
								case 4: lc.MenuHUD_PlayTutorial = val; break;
								case 5: lc.MenuHUD_SkipTutorial = val; break;
								case 6: lc.MenuHUD_Feedback = val; break;
								case 7: lc.MenuHUD_FAQ = val; break;
								case 8: lc.MenuHUD_Credits = val; break;
								case 9: lc.MenuHUD_Reset = val; break;
								case 10: lc.MenuHUD_LanguageSelect = val; break;
								case 11: lc.MenuHUD_DoubleTapToDraw = val; break;
								case 12: lc.MenuHUD_Website = val; break;
								case 13: lc.MenuHUD_FacebookPage = val; break;
								case 14: lc.MenuHUD_FacebookLogin = val; break;
								case 15: lc.MenuHUD_FacebookLogout = val; break;
								case 16: lc.MenuHUD_HowToPlay = val; break;
								case 17: lc.MenuHUD_LogIn = val; break;
								case 18: lc.MenuHUD_LogOut = val; break;
								case 19: lc.MenuHUD_SkipTutorialWarning = val; break;
								case 20: lc.MenuHUD_QuitAppWarning = val; break;
								case 21: lc.MenuHUD_EndingPopupText = val; break;
							}
						}break;
						
						case TextGroups.Elements:
						{
							switch(ctr)
							{
								// Rows in the Elements group are ordered Earth, Fire, Air, Water,
								// Dark, Ice, Lightning, Mud, Magma, All. This order differs from
								// the field declarations.
								case 0: lc.Element_Earth = val; break;
								case 1: lc.Element_Fire = val; break;
								case 2: lc.Element_Air = val; break;
								case 3: lc.Element_Water = val; break;
								case 4: lc.Element_Dark = val; break;
								case 5: lc.Element_Ice = val; break;
								case 6: lc.Element_Lightning = val; break;
								case 7: lc.Element_Mud = val; break;
								case 8: lc.Element_Magma = val; break;
								case 9: lc.Element_All = val; break;
							}
						}break;
						
						case TextGroups.Darklet_Leader_Skills:
						{
							switch(ctr)
							{
								case 0: lc.Gacha_LeaderSkillSingleElem = val; break;
								case 1: lc.Gacha_LeaderSkillMultiElem = val; break;
								case 2: lc.Gacha_LeaderSkillAllElem = val; break;
								case 3: lc.Gacha_LeaderSkillBreaker = val; break;
								case 4: lc.Gacha_LeaderSkillShieldAtStart = val; break;
								case 5: lc.Gacha_LeaderSkillShieldOnBreak = val; break;
								case 6: lc.Gacha_LeaderSkillDualElem = val; break;
								case 7: lc.Gacha_LeaderSkillPandarklet = val; break;
								case 8: lc.Gacha_LeaderSkillResurrection = val; break;
								case 9: lc.Gacha_LeaderSkillHealDarklets = val; break;
								case 10: lc.Gacha_LeaderSkillAddShieldsAll = val; break;
								case 11: lc.Gacha_LeaderSkillShieldOnBreakAll = val; break;
							}
						}break;
						
						case TextGroups.Characters:
						{
							switch(ctr)
							{
								// Row order for Characters is Dot, Darklet, Flame and then the
								// bosses, which differs from the field declarations.
								case 0: lc.Character_Dot = val; break;
								case 1: lc.Character_Darklet = val; break;
								case 2: lc.Character_Flame = val; break;
								case 3: lc.Character_CycloneKing = val; break;
								case 4: lc.Character_ElectricEmperor = val; break;
								case 5: lc.Character_Queenferno = val; break;
								case 6: lc.Character_Volcanicus = val; break;
								case 7: lc.Character_RichterElf = val; break;
								case 8: lc.Character_LordLandslide = val; break;
								case 9: lc.Character_MaestraMaelstrom = val; break;
								case 10: lc.Character_Fimbulwinter = val; break;
								case 11: lc.Character_DominusDark = val; break;
							}
						}break;
						
						case TextGroups.Tutorials:
						{
							switch (ctr)
							{
								case 0: lc.DrawStart_MoveHere = val; break;
								case 1: lc.DrawStart_DrawToStart = val; break;
								case 2: lc.Tutorial_DarkletMessage = val; break;
							}
						}break;
						
						case TextGroups.Notification_Flags:
						{
							switch (ctr)
							{
								case 0: lc.Notifications_NewMemory = val; break;
								case 1: lc.Notifications_PoweredBossAvail = val; break;
								// Position 2 of this group fills the XP run flag and positions 3
								// and 4 the orb and core flags, an order different from the field
								// declarations.
								case 2: lc.Notifications_XPDarkletRunAvail = val; break;
								case 3: lc.Notifications_OrbRunAvail = val; break;
								case 4: lc.Notifications_CoreRunAvail = val; break;
								case 5: lc.Notifications_LevelUnlock = val; break;
							}
						}break;
						
						case TextGroups.Soft_Launch:
						{
							switch (ctr)
							{
								case 0: lc.SoftLaunch_Title = val; break;
								case 1: lc.SoftLaunch_Subtitle = val; break;
								case 2: lc.SoftLaunch_MoreInfo = val; break;
								case 3: lc.SoftLaunch_Website = val; break;
								case 4: lc.SoftLaunch_SocialMedia = val; break;
							}
						}break;
						
						case TextGroups.Download_Prompt:
						{
							switch (ctr)
							{
								case 0: lc.DownloadPrompt_Title = val; break;
								case 1: lc.DownloadPrompt_Subtitle = val; break;
								case 2: lc.DownloadPrompt_GetRewards = val; break;
								case 3: lc.DownloadPrompt_UnlockEndlessMode = val; break;
								case 4: lc.DownloadPrompt_Skip = val; break;
								case 5: lc.DownloadPrompt_Update = val; break;
							}
						}break;
						
						case TextGroups.Lose_Tips:
						{
							switch (ctr)
							{
								case 0: lc.LoseTips_Title = val; break;
								case 1: lc.LoseTips_Subtitle = val; break;
								case 2: lc.LoseTips_ExtraTips = val; break;
							}
						}break;
						
						case TextGroups.Ratings_Prompt:
						{
							switch (ctr)
							{
								case 0: lc.RatingsPrompt_BodyText = val; break;
								case 1: lc.RatingsPrompt_Never = val; break;
								case 2: lc.RatingsPrompt_NotNow = val; break;
								case 3: lc.RatingsPrompt_RateUs = val; break;
							}
						}break;
						
						case TextGroups.Loading_Screen_Hints:
						{
							// Hint rows are not matched by position. Every non-empty locale cell
							// in the group is added in row order, including cells on the group's
							// header row, and empty cells are skipped.
							if (val != string.Empty)
							{
								// Uses the same column-to-slot rule as the instances, so column 3
								// hints go to list 0 and column 4 hints go to list 1.
								m_hints[j - 3].Add(val);
							}
						}break;
					}
				}
			}
			
			// The team stat columns are derived when the load stops at a formatting error or after
			// the last row, so Team_StatsColOne and Team_StatsColTwo are set in both cases.
			if (formattingError || i == grid.Length - 1)
			{
				// Builds the stat columns for both slots from fields that have already loaded.
				// Fields from groups below a formatting error are still null and join as empty
				// strings.
				for (int j = 0; j < m_localizationInstances.Length; j++) 
				{
					SceneText lc = m_localizationInstances[j];
					// Column one lists Dark, Fire, Water, Air, Earth and Mud, one per line, and
					// ends with a trailing newline.
					lc.Team_StatsColOne = "" + lc.Element_Dark + "\n" 
						+ lc.Element_Fire + "\n"
						+ lc.Element_Water + "\n"
						+ lc.Element_Air + "\n"
						+ lc.Element_Earth + "\n"
						+ lc.Element_Mud + "\n";
						
					// Column two lists Ice, Magma and Lightning, then the Heal, Shield and Breaker
					// attributes, in the same newline layout as column one.
					lc.Team_StatsColTwo = "" + lc.Element_Ice + "\n" 
						+ lc.Element_Magma + "\n" 
						+ lc.Element_Lightning + "\n" 
						+ lc.Attribute_Heal + "\n" 
						+ lc.Attribute_Shield + "\n" 
						+ lc.Attribute_Breaker + "\n";
				}
				// Leaves the row loop. After a formatting error this skips the rest of the grid,
				// and after the last row it changes nothing.
				break;
			}
		}
	}
	
}
