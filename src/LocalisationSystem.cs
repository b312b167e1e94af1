/*
 * Defines serializable containers for localised text: an ID-and-text pair, a string-keyed
 * dictionary of those pairs, and two ScriptableObject asset types that can be created from the
 * Unity Assets menu. LocalisationStats has one public string field per piece of interface text,
 * grouped by screen, plus lists for intro, ending and hint lines. Unity stores each field's value
 * in the asset under the field's name, so callers read a language's text from whichever asset
 * instance they hold. A few get-only properties at the end build composite labels by joining
 * stored fields each time they are read.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Marked Serializable so Unity can store instances inside assets; both fields are public, which is
/// what Unity serializes by default.
/// </summary>
[System.Serializable]
public class DialoguePair
{
    public int ID;
    public string Text;

    /// <summary>
    /// Copies both arguments as given with no checks, so a null or empty text and a repeated ID are
    /// both accepted.
    /// </summary>
    public DialoguePair(int id, string text)
    {
        ID = id;
        Text = text;
    }
}

/// <summary>
/// The closed generic subclass gives Unity a concrete type to serialize. The key is a string, while
/// each DialoguePair carries its own separate integer ID, and nothing here keeps the two in step.
/// </summary>
[System.Serializable]
public class DialogueDictionary : SerializableDictionary<string, DialoguePair> { }

/// <summary>
/// CreateAssetMenu adds this type to the Assets &gt; Create menu, so instances can be made as asset
/// files.
/// </summary>
[CreateAssetMenu]
public class DialogueLocalisation : ScriptableObject
{
    /// <summary>
    /// Each list element is an independent dictionary, so the same string key can appear in several
    /// elements with different pairs, and a lookup must first pick an element.
    /// </summary>
    public List<DialogueDictionary> Dialogues;
}

/// <summary>
/// All values live in the asset rather than in code. A field left unset in the inspector keeps its
/// default. A field renamed in code loses the value already stored under its old name in existing
/// assets.
/// </summary>
[CreateAssetMenu]
public class LocalisationStats : ScriptableObject
{
    /// <summary>
    /// These are ordered lists: the asset keeps the order in which entries were entered, and a list
    /// may hold any number of entries, including none.
    /// </summary>
    public List<string> IntroDialogue;
    public List<string> EndingDialogue;

    public List<string> Hints;

    public LevelDescDictionary LevelDescs;

    /// <summary>
    /// The order of the field declarations does not affect stored data, because Unity matches
    /// serialized values to fields by name. Moving lines between groups is harmless; renaming a
    /// field is not.
    /// </summary>
    public string General_Play;
    public string General_Loading;
    public string General_HintTitle;

    public string General_Elemateria;
    public string General_Premium;
    public string General_Orbs;
    public string General_CorePart;
    public string General_Energy;

    public string General_Rewards;
    public string General_Confirm;
    public string General_Cancel;
    public string General_OK;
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
    /// Four separately stored suffix strings, so each language sets its own text for each one.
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

    public string Loading_GachaPromo;

    // BUY ENERGY
    public string BuyEnergy_Title;
    public string BuyEnergy_Countdown;
    public string BuyEnergy_PurchaseDesc;
    /// <summary>
    /// The field name is the key its stored value is bound to. Any change to the name must be
    /// matched in every existing asset, or the value is lost.
    /// </summary>
    public string BuyEnergy_InsuffientEnergy;
    public string BuyEnergy_FreeAdsAPText;
    public string BuyEnergy_NumChancesRemaining;
    public string BuyEnergy_PurchaseWaitWarning;

    // VIP
    public string VIP_Warning;
    public string VIP_Requirement;
    public string VIP_Claim;
    public string VIP_Claimed;
    public string VIP_TopUp;
    public string VIP_PurchaseCount;
    /// <summary>
    /// The four tier names and four tier specials are fixed, separate fields. Supporting another
    /// tier means adding new fields and filling them in each asset.
    /// </summary>
    public string VIP_TierNameOne;
    public string VIP_TierNameTwo;
    public string VIP_TierNameThree;
    public string VIP_TierNameFour;
    public string VIP_TierOneSpecialOne;
    public string VIP_TierTwoSpecialOne;
    public string VIP_TierThreeSpecialOne;
    public string VIP_TierFourSpecialOne;
    public string VIP_TierUnlockPopupMessage;

    //PUNCTUATION MARKS
    public string Punctuation_Colon;
    /// <summary>
    /// Punctuation is localised like any other text and is reused by the getters at the end of the
    /// class. For example, Punctuation_QuestionMark is appended to InGame_Quit to form
    /// InGame_QuitConfirm.
    /// </summary>
    public string Punctuation_QuestionMark;
    /// <summary>
    /// Punctuation_Space goes on both sides of the colon in the on/off labels. Setting it to an
    /// empty string in a language's asset joins those pieces with no gap.
    /// </summary>
    public string Punctuation_Space;
    public string Punctuation_Comma;
    public string Punctuation_FullStop;
    /// <summary>
    /// InGame_DefeatTitle reads this field by its current name, so a rename must update that getter
    /// as well as every asset.
    /// </summary>
    public string Punctuation_Exclaimation;

    // CHARACTERS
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

    // ELEMENTS
    public string Element_Dark;
    /// <summary>
    /// These are plain named fields with no link to the Elements enum, and their order differs from
    /// it: Water comes before Air here, while in the enum Air is 3 and Water is 5. Nothing here
    /// maps an enum value to one of these strings.
    /// </summary>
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

    // MAIN MENU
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

    // LUCKY WHEEL
    public string LuckyWheel_Title;
    public string LuckyWheel_TapToRoll;
    public string LuckyWheel_NextRollCountdown;
    public string LuckyWheel_PrizesResetEveryday;
    public string LuckyWheel_Roll;
    public string LuckyWheel_ForOneFreeRoll;

    //DAILY DUNGEON
    public string DailyDungeon_XPRun;
    /// <summary>
    /// Run names, descriptions and difficulty texts each get one field per run and tier. Three runs
    /// times three tiers gives the nine XP, Orb and Core Easy/Med/Hard fields below.
    /// </summary>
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
    /// Seven weekday fields, starting with Monday. They are plain strings and are not tied to
    /// System.DayOfWeek, whose numbering starts at Sunday.
    /// </summary>
    public string DailyDungeon_Monday;
    public string DailyDungeon_Tuesday;
    public string DailyDungeon_Wednesday;
    public string DailyDungeon_Thursday;
    public string DailyDungeon_Friday;
    public string DailyDungeon_Saturday;
    public string DailyDungeon_Sunday;

    // MENU HUD
    public string MenuHUD_Bgm;
    /// <summary>
    /// MenuHUD_Bgm, MenuHUD_Sfx, MenuHUD_DoubleTapToDraw, MenuHUD_On and MenuHUD_Off are the pieces
    /// that the six on/off getters at the end of the class join together.
    /// </summary>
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

    // CASH SHOP
    public string CashShop_Purchase;
    /// <summary>
    /// There is a free bundle plus five premium bundles, and a free bundle plus three non-premium
    /// bundles, each held in its own fixed field.
    /// </summary>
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

    // WORLD MAP
    public string WorldMap_Auto;
    /// <summary>
    /// The three crown conditions are three fields, so the class fixes their count.
    /// </summary>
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

    // STAGE BATTLE LEGEND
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

    // DOWNLOAD PROMPT
    public string DownloadPrompt_Title;
    public string DownloadPrompt_Subtitle;
    public string DownloadPrompt_GetRewards;
    public string DownloadPrompt_UnlockEndlessMode;
    public string DownloadPrompt_Skip;
    public string DownloadPrompt_Update;

    // SOFT LAUNCH MESSAGE
    public string SoftLaunch_Title;
    public string SoftLaunch_Subtitle;
    public string SoftLaunch_MoreInfo;
    public string SoftLaunch_Website;
    public string SoftLaunch_SocialMedia;

    // LOSE TIPS
    public string LoseTips_Title;
    public string LoseTips_Subtitle;
    public string LoseTips_ExtraTips;

    // RATINGS PROMPT
    public string RatingsPrompt_BodyText;
    public string RatingsPrompt_Never;
    public string RatingsPrompt_NotNow;
    public string RatingsPrompt_RateUs;

    // IN-GAME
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

    /// <summary>
    /// Three magnitude strings, one each for million, billion and trillion; larger magnitudes have
    /// no field.
    /// </summary>
    public string InGame_ScoreDisplayMillion;
    public string InGame_ScoreDisplayBillion;
    public string InGame_ScoreDisplayTrillion;

    // GACHA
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
    /// <summary>
    /// The DarkletBrowser_ fields sit among the gacha fields but keep their own prefix. Where they
    /// sit in the source does not change how they are stored.
    /// </summary>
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
    /// <summary>
    /// Each leader-skill variant has its own string rather than one shared template. Adding a new
    /// kind of skill needs a new field here and a value in every asset.
    /// </summary>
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

    //TEAM
    public string Team_StatsColOne;
    public string Team_StatsColTwo;

    /// <summary>
    /// Attribute_Shield, Attribute_Heal and Attribute_Breaker are plain strings. Nothing here ties
    /// them to the Shield, Heal and Breaker members of the Elements enum or to
    /// NonElementalTeamStats.
    /// </summary>
    public string Attribute_Shield;
    public string Attribute_Heal;
    public string Attribute_Breaker;

    // SHOP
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

    // DRAW START
    public string DrawStart_MoveHere;
    public string DrawStart_DrawToStart;

    // NOTIFICATIONS
    public string Notifications_NewMemory;
    public string Notifications_PoweredBossAvail;
    public string Notifications_OrbRunAvail;
    public string Notifications_CoreRunAvail;
    public string Notifications_XPDarkletRunAvail;
    public string Notifications_LevelUnlock;

    // CORE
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

    // DARKNESS OF TIME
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

    // ENDLESS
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
    /// <summary>
    /// The singular and plural reset texts are two separate fields, and this class does not choose
    /// between them. The reader must pick one from the count, for example the singular for 1.
    /// </summary>
    public string Endless_BossTreasureResetPlural;
    public string Endless_BossTreasureResetSingular;

    public string Endless_Boss;
    public string Endless_Global;
    public string Endless_Friends;

    // POWERED BOSS
    public string PowerBoss_HP;
    public string PowerBoss_Desc;
    public string PowerBoss_Lvl;
    public string PowerBoss_BossHint;
    public string PowerBoss_Try;
    /// <summary>
    /// One, two and five tries each have a fixed string. A try count with no matching field, such
    /// as three, has no text here.
    /// </summary>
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

    // DAILY LOGIN
    public string DailyLogin_DayOne;
    /// <summary>
    /// Seven day fields, DayOne to DaySeven; a longer login cycle would need more fields.
    /// </summary>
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

    // MESSAGE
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

    // ADD FRIEND
    public string AddFriend_Title;
    public string AddFriend_SearchPlaceholder;
    public string AddFriend_Search;
    public string AddFriend_Invite;
    public string AddFriend_Share;

    // TUTORIAL
    public string Tutorial_DarkletMessage;

    // PROPERTY GETTERS
    public string MenuHUD_BgmOff
    {
        // The value is rebuilt from the current field values on every read, so edits to the asset
        // show without any caching. With Bgm set to BGM, Space to a blank, Colon to a colon and
        // Off to Off, the result is BGM : Off. C# string concatenation treats a null operand as
        // empty, so an unset piece is dropped silently instead of throwing.
        get { return MenuHUD_Bgm + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_Off; }
    }

    public string MenuHUD_BgmOn
    {
        // Same layout as MenuHUD_BgmOff but ending in MenuHUD_On; within each on/off pair only the
        // last piece differs.
        get { return MenuHUD_Bgm + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_On; }
    }

    public string MenuHUD_SfxOff
    {
        get { return MenuHUD_Sfx + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_Off; }
    }

    public string MenuHUD_SfxOn
    {
        get { return MenuHUD_Sfx + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_On; }
    }

    public string MenuHUD_DoubleTapToDrawOn
    {
        // The DoubleTapToDraw labels follow the same order of label, space, colon, space, state. A
        // language that needs a different word order cannot get one without changing this code.
        get { return MenuHUD_DoubleTapToDraw + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_On; }

    }
    public string MenuHUD_DoubleTapToDrawOff
    {
        get { return MenuHUD_DoubleTapToDraw + Punctuation_Space + Punctuation_Colon + Punctuation_Space + MenuHUD_Off; }

    }

    public string InGame_QuitConfirm
    {
        // Appends the localised question mark directly, with no Punctuation_Space before it; for
        // example, Quit becomes Quit?.
        get { return InGame_Quit + Punctuation_QuestionMark; }
    }

    public string InGame_ContinueConfirm
    {
        // Built from InGame_Resume rather than from InGame_ContinueText, so changing the resume
        // label also changes this confirmation text.
        get { return InGame_Resume + Punctuation_QuestionMark; }
    }

    public string InGame_DefeatTitle
    {
        // Joins the defeat text and Punctuation_Exclaimation, again with no space. As a get-only
        // property it is not stored in the asset and has no inspector field.
        get { return InGame_Defeat + Punctuation_Exclaimation; }
    }

}
