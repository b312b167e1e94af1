/*
 * Holds the game's shared constants and small lookup helpers: achievement and tier ids, analytics
 * event name tables, combat and component tuning values, star-based bonus thresholds, daily
 * dungeon schedules, equipment stat tables and in-app purchase product ids. Most classes are plain
 * containers. The few methods convert between element enums, turn star totals into bonuses by
 * scanning threshold pairs, and work out which weekdays a daily dungeon element is open. Static
 * readonly fields get their values when their class is initialized. GameModeSettings reads
 * CameraManager.Instance at that point, so the camera manager must already exist when
 * BossRushDashFormation is first read.
 */
using System;
using UnityEngine;
using System.Collections.Generic; 

/// <summary>
/// Integer achievement ids and sub-indexes, plus the string ids used for Google Play achievements
/// and the leaderboard.
/// </summary>
public static class AchievementSettings
{
	/// <summary>
	/// These lists hold id values (Enemy = 10, Bush = 19 here). They can name constants declared
	/// further down because const values are fixed at compile time, whatever the declaration order.
	/// </summary>
	public static readonly List<int>Stacked_Achievements = new List<int>{Achieve_Enemy, Achieve_Bush};
	public static readonly List<int>Continuous_Achievements = new List<int>{Achieve_Enemy, Achieve_Break, Achieve_Bush, Achieve_CrownAchievement};

	/// <summary>
	/// Welcome uses 100, outside the 0–21 range of the other achievement ids, so it never collides
	/// with them.
	/// </summary>
	public const int Achieve_Welcome = 100;
	public const int Achieve_StillTheWinds = 0;
	public const int Achieve_GroundingTheCharge = 1;
	public const int Achieve_SnuffTheFlame = 2;
	public const int Achieve_CoolTheHeat = 3;
	public const int Achieve_SteadyTheShakes = 4;
	public const int Achieve_HaltTheSlide = 5;
	public const int Achieve_CalmingTheStorm = 6;
	public const int Achieve_ThawTheFrost = 7;
	public const int Achieve_MeetYourMaker = 8;
	public const int Achieve_Memory = 9;
	public const int Achieve_Enemy = 10;
	public const int Achieve_Break = 11;
	public const int Achieve_LevelUp = 12;
	public const int Achieve_BasicDarklet = 13;
	public const int Achieve_BasicDarkletBulk = 14;
	public const int Achieve_PowerDarklet = 15;
	public const int Achieve_PowerDarkletBulk = 16;
	public const int Achieve_MysteriousDarklet = 17;
	public const int Achieve_MysteriousDarkletBulk = 18;
	public const int Achieve_Bush = 19;
	public const int Achieve_Boss = 20;
	public const int Achieve_CrownAchievement = 21;

	/// <summary>
	/// Ten tier indexes, 0 through 9. They reuse the same numbers as the achievement ids above, so
	/// a value only means a tier where the caller expects one.
	/// </summary>
	public const int Achieve_Tier1 = 0;
	public const int Achieve_Tier2 = 1;
	public const int Achieve_Tier3 = 2;
	public const int Achieve_Tier4 = 3;
	public const int Achieve_Tier5 = 4;
	public const int Achieve_Tier6 = 5;
	public const int Achieve_Tier7 = 6;
	public const int Achieve_Tier8 = 7;
	public const int Achieve_Tier9 = 8;
	public const int Achieve_Tier10 = 9;

	/// <summary>
	/// Each group of sub-indexes restarts at 0 (Vision, Fight, Fuskame, LevelUpOne, Poke and
	/// BeginnersLuck are all 0), so an index only has meaning together with the achievement it
	/// belongs to.
	/// </summary>
	public const int Achieve_Vision = 0;
	public const int Achieve_Recall = 1;
	public const int Achieve_TotalRecall = 2;
	public const int Achieve_Fight = 0;
	public const int Achieve_Skirmish = 1;
	public const int Achieve_Battle = 2;
	public const int Achieve_Combat = 3;
	public const int Achieve_Engagement = 4;
	public const int Achieve_War = 5;
	public const int Achieve_Fuskame = 0;
	public const int Achieve_Rohame = 1;
	public const int Achieve_Daha = 2;
	public const int Achieve_LevelUpOne = 0;
	public const int Achieve_LevelUpUpUp = 1;
	public const int Achieve_Darwining = 2;
	public const int Achieve_Poke = 0;
	public const int Achieve_Swing = 1;
	public const int Achieve_SpinAttack = 2;
	public const int Achieve_BeginnersLuck = 0;
	public const int Achieve_GoodMatch = 1;
	public const int Achieve_HardFight = 2;
	public const int Achieve_GreatTeam = 3;
	public const int Achieve_ExcellentSkills = 4;

	//Google Play Achievements
	public const string Achieve_WelcomeGP = "YOUR_GP_ACHIEVEMENT_ID_WELCOME";
	/// <summary>
	/// Each of these achievements has three numbered string ids, suffixed 1 to 3.
	/// </summary>
	public const string Achieve_StillTheWinds1GP = "YOUR_GP_ACHIEVEMENT_ID_STILLTHEWINDS1";
	public const string Achieve_StillTheWinds2GP = "YOUR_GP_ACHIEVEMENT_ID_STILLTHEWINDS2";
	public const string Achieve_StillTheWinds3GP = "YOUR_GP_ACHIEVEMENT_ID_STILLTHEWINDS3";
	public const string Achieve_GroundingTheCharge1GP = "YOUR_GP_ACHIEVEMENT_ID_GROUNDINGTHECHARGE1";
	public const string Achieve_GroundingTheCharge2GP = "YOUR_GP_ACHIEVEMENT_ID_GROUNDINGTHECHARGE2";
	public const string Achieve_GroundingTheCharge3GP = "YOUR_GP_ACHIEVEMENT_ID_GROUNDINGTHECHARGE3";
	public const string Achieve_SnuffTheFlame1GP = "YOUR_GP_ACHIEVEMENT_ID_SNUFFTHEFLAME1";
	public const string Achieve_SnuffTheFlame2GP = "YOUR_GP_ACHIEVEMENT_ID_SNUFFTHEFLAME2";
	public const string Achieve_SnuffTheFlame3GP = "YOUR_GP_ACHIEVEMENT_ID_SNUFFTHEFLAME3";
	public const string Achieve_CoolTheHeat1GP = "YOUR_GP_ACHIEVEMENT_ID_COOLTHEHEAT1";
	public const string Achieve_CoolTheHeat2GP = "YOUR_GP_ACHIEVEMENT_ID_COOLTHEHEAT2";
	public const string Achieve_CoolTheHeat3GP = "YOUR_GP_ACHIEVEMENT_ID_COOLTHEHEAT3";
	public const string Achieve_SteadyTheShakes1GP = "YOUR_GP_ACHIEVEMENT_ID_STEADYTHESHAKES1";
	public const string Achieve_SteadyTheShakes2GP = "YOUR_GP_ACHIEVEMENT_ID_STEADYTHESHAKES2";
	public const string Achieve_SteadyTheShakes3GP = "YOUR_GP_ACHIEVEMENT_ID_STEADYTHESHAKES3";
	public const string Achieve_HaltTheSlide1GP = "YOUR_GP_ACHIEVEMENT_ID_HALTTHESLIDE1";
	public const string Achieve_HaltTheSlide2GP = "YOUR_GP_ACHIEVEMENT_ID_HALTTHESLIDE2";
	public const string Achieve_HaltTheSlide3GP = "YOUR_GP_ACHIEVEMENT_ID_HALTTHESLIDE3";
	public const string Achieve_CalmingTheStorm1GP = "YOUR_GP_ACHIEVEMENT_ID_CALMINGTHESTORM1";
	public const string Achieve_CalmingTheStorm2GP = "YOUR_GP_ACHIEVEMENT_ID_CALMINGTHESTORM2";
	public const string Achieve_CalmingTheStorm3GP = "YOUR_GP_ACHIEVEMENT_ID_CALMINGTHESTORM3";
	public const string Achieve_ThawTheFrost1GP = "YOUR_GP_ACHIEVEMENT_ID_THAWTHEFROST1";
	public const string Achieve_ThawTheFrost2GP = "YOUR_GP_ACHIEVEMENT_ID_THAWTHEFROST2";
	public const string Achieve_ThawTheFrost3GP = "YOUR_GP_ACHIEVEMENT_ID_THAWTHEFROST3";
	public const string Achieve_MeetYourMaker1GP = "YOUR_GP_ACHIEVEMENT_ID_MEETYOURMAKER1";
	public const string Achieve_MeetYourMaker2GP = "YOUR_GP_ACHIEVEMENT_ID_MEETYOURMAKER2";
	public const string Achieve_MeetYourMaker3GP = "YOUR_GP_ACHIEVEMENT_ID_MEETYOURMAKER3";
	public const string Achieve_VisionGP = "YOUR_GP_ACHIEVEMENT_ID_VISION";
	public const string Achieve_RecallGP = "YOUR_GP_ACHIEVEMENT_ID_RECALL";
	public const string Achieve_TotalRecallGP = "YOUR_GP_ACHIEVEMENT_ID_TOTALRECALL";
	public const string Achieve_FightGP = "YOUR_GP_ACHIEVEMENT_ID_FIGHT";
	public const string Achieve_SkirmishGP = "YOUR_GP_ACHIEVEMENT_ID_SKIRMISH";
	public const string Achieve_BattleGP = "YOUR_GP_ACHIEVEMENT_ID_BATTLE";
	public const string Achieve_CombatGP = "YOUR_GP_ACHIEVEMENT_ID_COMBAT";
	public const string Achieve_EngagementGP = "YOUR_GP_ACHIEVEMENT_ID_ENGAGEMENT";
	public const string Achieve_WarGP = "YOUR_GP_ACHIEVEMENT_ID_WAR";
	public const string Achieve_FuskameGP = "YOUR_GP_ACHIEVEMENT_ID_FUSKAME";
	public const string Achieve_RohameGP = "YOUR_GP_ACHIEVEMENT_ID_ROHAME";
	public const string Achieve_DahaGP = "YOUR_GP_ACHIEVEMENT_ID_DAHA";
	public const string Achieve_LevelUpOneGP = "YOUR_GP_ACHIEVEMENT_ID_LEVELUPONE";
	public const string Achieve_LevelUpUpUpGP = "YOUR_GP_ACHIEVEMENT_ID_LEVELUPUPUP";
	public const string Achieve_DarwiningGP = "YOUR_GP_ACHIEVEMENT_ID_DARWINING";
	public const string Achieve_BasicDarkletGP = "YOUR_GP_ACHIEVEMENT_ID_BASICDARKLET";
    public const string Achieve_BasicDarkletBulkGP = "YOUR_GP_ACHIEVEMENT_ID_BASICDARKLETBULK";
	public const string Achieve_PowerDarkletGP = "YOUR_GP_ACHIEVEMENT_ID_POWERDARKLET";
    public const string Achieve_PowerDarkletBulkGP = "YOUR_GP_ACHIEVEMENT_ID_POWERDARKLETBULK";
	public const string Achieve_MysteriousDarkletGP = "YOUR_GP_ACHIEVEMENT_ID_MYSTERIOUSDARKLET";
    public const string Achieve_MysteriousDarkletBulkGP = "YOUR_GP_ACHIEVEMENT_ID_MYSTERIOUSDARKLETBULK";
	public const string Achieve_PokeGP = "YOUR_GP_ACHIEVEMENT_ID_POKE";
	public const string Achieve_SwingGP = "YOUR_GP_ACHIEVEMENT_ID_SWING";
	public const string Achieve_SpinAttackGP = "YOUR_GP_ACHIEVEMENT_ID_SPINATTACK";
	public const string Achieve_BeginnersLuckGP = "YOUR_GP_ACHIEVEMENT_ID_BEGINNERSLUCK";
	public const string Achieve_GoodMatchGP = "YOUR_GP_ACHIEVEMENT_ID_GOODMATCH";
	public const string Achieve_HardFightGP = "YOUR_GP_ACHIEVEMENT_ID_HARDFIGHT";
	public const string Achieve_GreatTeamGP = "YOUR_GP_ACHIEVEMENT_ID_GREATTEAM";
	public const string Achieve_ExcellentSkillsGP = "YOUR_GP_ACHIEVEMENT_ID_EXCELLENTSKILLS";
	/// <summary>
	/// Ten numbered crown ids, suffixed 1 to 10; the tier constants above also number ten.
	/// </summary>
	public const string Achieve_CrownAchievement1GP = "YOUR_GP_ACHIEVEMENT_ID_CROWN1";
	public const string Achieve_CrownAchievement2GP = "YOUR_GP_ACHIEVEMENT_ID_CROWN2";
	public const string Achieve_CrownAchievement3GP = "YOUR_GP_ACHIEVEMENT_ID_CROWN3";
	public const string Achieve_CrownAchievement4GP = "YOUR_GP_ACHIEVEMENT_ID_CROWN4";
	public const string Achieve_CrownAchievement5GP = "YOUR_GP_ACHIEVEMENT_ID_CROWN5";
	public const string Achieve_CrownAchievement6GP = "YOUR_GP_ACHIEVEMENT_ID_CROWN6";
	public const string Achieve_CrownAchievement7GP = "YOUR_GP_ACHIEVEMENT_ID_CROWN7";
	public const string Achieve_CrownAchievement8GP = "YOUR_GP_ACHIEVEMENT_ID_CROWN8";
	public const string Achieve_CrownAchievement9GP = "YOUR_GP_ACHIEVEMENT_ID_CROWN9";
	public const string Achieve_CrownAchievement10GP = "YOUR_GP_ACHIEVEMENT_ID_CROWN10";
	/// <summary>
	/// The leaderboard id sits among the achievement strings but is a separate kind of id.
	/// </summary>
	public const string Achieve_GlobalLeaderboard = "YOUR_GP_LEADERBOARD_ID_GLOBAL";

	/// <summary>
	/// Daily task indexes 0–6 form their own numbering, separate from both the achievement ids and
	/// the tier indexes.
	/// </summary>
	public const int AchieveDaily_UseAutoplay   = 0;
	public const int AchieveDaily_SendEnergy	= 1;
	public const int AchieveDaily_BuyConsumable	= 2;
	public const int AchieveDaily_DefeatBoss	= 3;
	public const int AchieveDaily_LevelUp		= 4;
	public const int AchieveDaily_PlayBossRush	= 5;
	public const int AchieveDaily_CollectRewardStars = 6;
}
/// <summary>
/// Maps analytics events to the event-name strings sent to AppsFlyer and Unity analytics.
/// </summary>
public static class AnalyticsSettings
{
	/// <summary>
	/// Each member's integer value (0 to 13) is used directly as an index into both string arrays
	/// below. Both arrays hold exactly 14 entries in the same order, so adding, removing or
	/// reordering a member without matching the arrays shifts names or makes Events throw
	/// IndexOutOfRangeException.
	/// </summary>
	public enum Event
    {
        tutorial_progress = 0,
        tutorial_complete,
        tutorial_skipped,
        player_update,
        general,
        level_complete,
		level_lose,
		level_continue,
		level_quit,
		level_autoplay,
        currency_purchase,
		endless_modeattempt,
		screen_view,
		purchase_kingbundle,
    };

    /// <summary>
    /// Several events share one AppsFlyer name. For example, level_complete and level_lose both
    /// send "af_level_achieved", and the first three tutorial events all send
    /// "af_tutorial_completion", so these events cannot be told apart by this name alone.
    /// </summary>
    public static readonly string[] AppsflyerInAppEvents = { "af_tutorial_completion",
        "af_tutorial_completion", //tutorial_complete
        "af_tutorial_completion", //tutorial_skipped
        "af_update", //player_update
        "af_content_view", //Context Help (General)
        "af_level_achieved", //level_complete
		"af_level_achieved", //level_lost
		"af_content_view", //Level_continue
		"af_content_view", //Quit
		"af_content_view", //Autoplay
        "af_purchase", //IAP
		"af_content_view", //EndlessAttempt
		"af_content_view", //Screen View
		"purchase_kingbundle" //King's Bundle
    };

    /// <summary>
    /// Unity names, one distinct string per event, in the same order as the enum; Events below does
    /// not read this array.
    /// </summary>
    public static readonly string[] UnityInAppEvents = { 
      "tutorial_progress",
		"tutorial_completion",
		"tutorial_skipped",
		"client_update",
		"content_view",
		"stage_complete",
		"stage_failed",
		"stage_continued",
		"stage_quit",
		"stage_autoplay",
		"spent_premium",
		"attempt_endless",
		"screen_viewed",
		"purchase_kingbundle"
	};

    
    /// <summary>
    /// Casts the enum to int and reads the AppsFlyer table only. For example,
    /// Events(Event.currency_purchase) reads index 10 and returns "af_purchase".
    /// </summary>
    public static string Events(Event index)
    {
        return AppsflyerInAppEvents[(int)index];
    }
	
}

/// <summary>
/// Tuning values for components, element type tables and the element conversions.
/// </summary>
public static class ComponentSettings
{


	////////////////////////GAMEOBJECT CATEGORIES AND MISC.

	public static float damageMult = 100f/ 12f;

	/// <summary>
	/// damageMult is 100/12 ≈ 8.333, so the nine entries run from 2 × 8.333 ≈ 16.67 up to 10 ×
	/// 8.333 ≈ 83.33. damageMult is declared earlier, so its value is set before this array is
	/// built. Assigning damageMult later does not change the array.
	/// </summary>
	public static readonly float[] damageArray = new float[] {2*damageMult,2.5f*damageMult,3*damageMult,4.5f*damageMult,5.5f*damageMult, 6.5f*damageMult,8*damageMult,9*damageMult,10*damageMult};

	/// <summary>
	/// Unity Color components are RGBA floats in the 0–1 range.
	/// </summary>
	public static readonly Color Blink_ShieldedColor = new Color(0.3f, 0.8f, 1.0f, 1.0f);
	public static readonly Color Blink_BlockedColor = new Color(0.72f, 0.8f, 0.0f, 1.0f);	
	public static readonly Color Blink_HurtColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);

	public const float Animation_FrameRate = 24f;
	public const float Blink_Interval = 0.1f;
	public const int BossPhases_DefaultStartAt = 1;
	public const float BossPhases_DefaultInterval = 0f;
	public const int BossPhases_DefaultNumberOfParts = 5;
	public const int Collision_ContactNoLimit = 0;
	public const float MovementBeam_InitialMaxRange = 1000f;
	public const float MovementProjectile_InitialRotationSpeed = 1000f;
	public const float MoveToOnMessage_Duration = 1f;
	public const float PlaneSpriteAnimator_DefaultFrameRate = 24f;
	public const float RandomExplosion_DefaultRadius = 0.5f;
	public const float RandomExplosion_DefaultDuration = 0.5f;
	public const float RandomExplosion_DefaultInterval = 0.1f;
	public const float Scale_StartScale = 0.1f;
	public const float Scale_EndScale = 1f;
	public const float Scale_ScalingDuration = 1f;
	public const float Sound_OriginalPitch = 1f;

	/// <summary>
	/// Computes 360/(2π) = 180/π ≈ 57.2958 in double precision, then casts it to float. Multiplying
	/// an angle in radians by it gives degrees, for example π/2 × 57.2958 ≈ 90.
	/// </summary>
	public static float Transform180OverPI = (float)(360/(System.Math.PI * 2)); // 360/(2 * pi)

	/// <summary>
	/// Three shard counts, held in an array so a caller can select one by index 0–2.
	/// </summary>
	public static readonly int[] IceBoss_ShardCount = new int[] {8, 12, 16};
	public static readonly float MudBoss_DefaultYOffset = 150f;

	/// <summary>
	/// The X and Y arrays both hold four values.
	/// </summary>
	public static readonly float[] LightningBoss_RodPositionsX = { -95f, -35f, 35f, 95f };
	public static readonly float[] LightningBoss_RodPositionsY = { 50f, -50f, -150f, -250f };
	
	

	public const float BossMinionSpawner_DefaultEnemyMovementSpeed = 5f;
	
	public const int ControllerData_DefaultStartingPhase = 1;

	public const float EnemyController_DefaultMovementSpeed = 5f;
	public const float EnemyController_DefaultRange = 10f;

	public const float FlockController_LINE_WIDTH_START = 4f; //Editor Mode only
	public const float FlockController_LINE_WIDTH_END = 4f;//Editor Mode Only

	public const string LineRendererMaterial = "Materials/Misc/mat_line";
	public const float ObstacleController_EditorModeLINE_WIDTH_START = 2f; //Editor Mode only
	public const float ObstacleController_EditorModeLINE_WIDTH_END = 2f; //Editor Mode only
	public const float ObstacleController_ObstacleSpeed = 100f;

	public const string GameObjectMaterials = "Materials/GameObjects/";
	
	/// <summary>
	/// The order matches the first nine EnumElements members (Dark through Lightning), so
	/// (int)EnumElements.Fire = 2 selects typeof(FireElement). All (9) and Num_Elems (10) have no
	/// entry here and would be out of range.
	/// </summary>
	public static System.Type[] ElementTypes = new System.Type[]{typeof(DarkElement), typeof(WindElement),typeof(FireElement),typeof(WaterElement), 
														typeof(EarthElement), typeof(IceElement), typeof(MudElement), 
														typeof(MagmaElement), typeof(LightningElement)};
	
	/// <summary>
	/// Dark = 0 through Lightning = 8, then All = 9, which the converters return for unmatched
	/// input. Num_Elems = 10 comes last.
	/// </summary>
	public enum EnumElements 
	{
		Dark, Wind, Fire, Water, Earth, Ice, Mud, Magma, Lightning, All, Num_Elems
	};
	
	/// <summary>
	/// numberOfPrefabs is last, so its value, 4, equals the count of members before it.
	/// </summary>
	public enum EnumElementsPrefab
	{
		SpriteAgents, Projectile, ProjectileBurst, SpritePlayer, numberOfPrefabs
	}
	
	/// <summary>
	/// Indexes 0 and 1 both give 0 power and index 5 gives 200. An index above 5 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static readonly float[] Charger_NumberToPower = { 0f, 0f, 50f, 100f, 150f, 200f };
	public const float Charger_MidPointZ = 30f;
	public const int Charger_TotalShieldIncrement = 1;
	public const int Charger_RevivesPerCharger = 1; 

	/// <summary>
	/// Maps each Darklet_Data element to the EnumElements member of the same meaning. Air becomes
	/// Wind because the two enums name that element differently. Any value not listed falls through
	/// to All.
	/// </summary>
	public static EnumElements ConvertToEnumElement(Darklet_Data.Elements ele)
	{
		switch (ele)
		{
			case Darklet_Data.Elements.Dark:
				return EnumElements.Dark;
			case Darklet_Data.Elements.Air:
				return EnumElements.Wind;
			case Darklet_Data.Elements.Fire:
				return EnumElements.Fire;
			case Darklet_Data.Elements.Water:
				return EnumElements.Water;
			case Darklet_Data.Elements.Earth:
				return EnumElements.Earth;				
			case Darklet_Data.Elements.Ice:
				return EnumElements.Ice;
			case Darklet_Data.Elements.Mud:
				return EnumElements.Mud;
			case Darklet_Data.Elements.Magma:
				return EnumElements.Magma;
			case Darklet_Data.Elements.Lightning:
				return EnumElements.Lightning;
			default:
				return EnumElements.All;
		}
	}
	
	//Convert World Elements 
	public static EnumElements ConvertToEnumElement(WorldElements ele)
	{
		// Same-named members map one to one. Any WorldElements value without a case, or one added
		// later, returns All instead of throwing.
		switch (ele)
		{
			case WorldElements.Dark:
				return EnumElements.Dark;
			case WorldElements.Wind:
				return EnumElements.Wind;
			case WorldElements.Fire:
				return EnumElements.Fire;
			case WorldElements.Water:
				return EnumElements.Water;
			case WorldElements.Earth:
				return EnumElements.Earth;				
			case WorldElements.Ice:
				return EnumElements.Ice;
			case WorldElements.Mud:
				return EnumElements.Mud;
			case WorldElements.Magma:
				return EnumElements.Magma;
			case WorldElements.Lightning:
				return EnumElements.Lightning;
			default:
				return EnumElements.All;
		}
	}
    /// <summary>
    /// NONE is 0, so a default or zeroed value of this enum means no leader skill.
    /// </summary>
    public enum EnumLeaderSkill
    {
		NONE,
		PRIMARYELEMENTBONUS,
		SECONDELEMENTBONUS,
		HIGHRANKBONUS,
		BREAKERBONUS,
		SHIELDBONUSSTART,
		SHIELDBONUSBREAK,
		DUALELEMBONUS,
		PANDARKLETBONUS,
		RESURRECTIONBONUS,
		HEALBONUS,
		SHIELDBONUSALL,
		SHIELDBREAKALL
    
    };

}

/// <summary>
/// Converts darklet ranks to star values and star totals to shield and break bonuses.
/// </summary>
public class DOTSettings
{
	
	/// <summary>
	/// Each int[] is a {star threshold, bonus} pair, read by the matching Get method below. Every
	/// pair needs at least two entries, or those methods throw IndexOutOfRangeException.
	/// </summary>
	public static readonly List<int[]> ShieldBaseStats = new List<int[]>{ new int[]{30, 2}, new int[]{150, 3}, new int[]{350, 4},new int[]{700, 5}, new int[]{1380, 6} };
	public static readonly List<int[]> ShieldBreakStats = new List<int[]>{ new int[]{250, 1}, new int[]{1800, 2}};
	public static readonly List<int[]> BreakBaseStats = new List<int[]>{ new int[]{38, 1}, new int[]{1000, 2}};
	public static readonly List<int[]> BreakLimitStats = new List<int[]>{ new int[]{500, 1}};
	
	
	/// <summary>
	/// Looks up the darklet's type through ResourcesManager by its type id, then delegates to the
	/// rank overload. A missing type or a missing ResourcesManager instance is not handled here.
	/// </summary>
	public static int GetDarkletStarValue(DarkletInstance darklet)
	{
		DarkletType type = ResourcesManager.Instance.GetDarkletType(darklet.DarkletTypeID);
		return GetDarkletStarValue(type.Rank);
	}
	/// <summary>
	/// C = 1, B = 3, A = 15, S = 38. Any rank without a case contributes 0 stars.
	/// </summary>
	public static int GetDarkletStarValue(Darklet_Data.Ranks rank)
	{
		
		switch (rank)
		{
		case Darklet_Data.Ranks.C:
			return 1;
		case Darklet_Data.Ranks.B:
			return 3;
		case Darklet_Data.Ranks.A:
			return 15;
		case Darklet_Data.Ranks.S:
			return 38;
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Checks every pair and keeps the largest bonus whose threshold starCount meets, so the list
	/// order does not matter. For example, 400 stars meets 30, 150 and 350, giving max(2, 3, 4) =
	/// 4. Below 30, or with zero or negative stars, the result is 0.
	/// </summary>
	public static int GetBaseShield(int starCount)
	{
		int value = 0;
		foreach (var array in ShieldBaseStats)
		{
			if (starCount >= array[0]){
				if (array[1] > value) value = array[1];
			}
		}
		
		return value;
	}
	
	/// <summary>
	/// Same scan over ShieldBreakStats. For example, 1000 stars meets only the 250 threshold and
	/// returns 1, and 1800 or more returns 2.
	/// </summary>
	public static int GetShieldBreakIncrement(int starCount)
	{
		int value = 0;
		foreach (var array in ShieldBreakStats)
		{
			if (starCount >= array[0]){
				if (array[1] > value) value = array[1];
			}
		}
		
		return value;
	}
	/// <summary>
	/// Same scan over BreakBaseStats: 38 or more stars gives 1, 1000 or more gives 2, and fewer
	/// than 38 gives 0.
	/// </summary>
	public static int GetBaseBreakCharge(int starCount)
	{
		int value = 0;
		foreach (var array in BreakBaseStats)
		{
			if (starCount >= array[0]){
				if (array[1] > value) value = array[1];
			}
		}
		
		return value;
	}
	
	/// <summary>
	/// Only one pair exists, so the result is 1 at 500 stars or more and 0 below that.
	/// </summary>
	public static int GetBreakLimitIncrement(int starCount)
	{
		int value = 0;
		foreach (var array in BreakLimitStats)
		{
			if (starCount >= array[0]){
				if (array[1] > value) value = array[1];
			}
		}
		
		return value;
	}
	
}

/// <summary>
/// Attempt limits, energy and power tables, stage unlocks and the weekday schedule for daily
/// dungeons.
/// </summary>
public static class DailyDungeonSettings
{
    public const int MaxDailyDungeonAttempts = 3;
	/// <summary>
	/// The energy and dampening arrays hold three entries each, the same as
	/// MaxDailyDungeonAttempts.
	/// </summary>
	public static readonly int[] DailyDungeonEneryReqs = { 10, 20, 40 };
	public static readonly int[] DailyDungeonPowerDampening = { 30, 60, 90 };
    public const int XPModeOneStageUnlock = 3;
    public const int XPModeTwoStageUnlock = 35;
    public const int XPModeThreeStageUnlock = 68;

    public const int CoresModeOneStageUnlock = 7;
    public const int CoresModeTwoStageUnlock = 44;
    public const int CoresModeThreeStageUnlock = 60;

    public const int OrbModeOneStageUnlock = 5;
    public const int OrbModeTwoStageUnlock = 35;
    public const int OrbModeThreeStageUnlock = 68;

//list of 3 elements>
//	each element is a list of 7
//	the 7 days of the week are each a list of daily elements

	public static readonly List<List<List<NetworkData.DailyElements>>> mDungeonAvailDays = new List<List<List<NetworkData.DailyElements>>>()
		{
			new List<List<NetworkData.DailyElements>>(){		//Modes 1 & 2
				// Each inner list holds the elements open on one day. An AETHER entry makes that
				// day match every element in GetAvailDays.
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.AETHER},		//Monday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.FIRE, NetworkData.DailyElements.WATER},	//Tuesday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.AIR, NetworkData.DailyElements.EARTH},	//Wednesday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.MAGMA, NetworkData.DailyElements.ICE},	//Thursday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.ELECTRIC, NetworkData.DailyElements.MUD},	//Friday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.FIRE, NetworkData.DailyElements.EARTH, NetworkData.DailyElements.AIR, NetworkData.DailyElements.WATER},
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.MAGMA, NetworkData.DailyElements.ICE, NetworkData.DailyElements.ELECTRIC, NetworkData.DailyElements.MUD}
		},
		new List<List<NetworkData.DailyElements>>(){	//Mode 3
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.AETHER},		//Monday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.FIRE},	//Tuesday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.WATER},	//Wednesday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.EARTH}, //Thursday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.AIR}, //Friday	
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.FIRE, NetworkData.DailyElements.WATER},	//Saturday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.EARTH, NetworkData.DailyElements.AIR} //Sunday	
		},
		new List<List<NetworkData.DailyElements>>(){	//Mode 4
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.AETHER},		//Monday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.MAGMA},	//Tuesday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.ICE},	//Wednesday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.MUD}, //Thursday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.ELECTRIC}, //Friday	
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.MAGMA, NetworkData.DailyElements.ICE},	//Saturday
				new List<NetworkData.DailyElements>(){NetworkData.DailyElements.ELECTRIC, NetworkData.DailyElements.MUD}	//Sunday
		}
	};

	/// <summary>
	/// Returns day values in ascending index order, one for each day list that holds AETHER or
	/// holds an element converting to elem. If no day matches, the list comes back empty, not null.
	/// </summary>
	public static List<DayOfWeek> GetAvailDays(DailyDungeonMode mode, WorldElements elem)
	{
		List<DayOfWeek> returnValue = new List<DayOfWeek>();	
		// The mode is cast to int and used as an index, so only values 0–2 are valid here. Any
		// other value throws ArgumentOutOfRangeException.
		List<List<NetworkData.DailyElements>> availableDaysPerModeList = mDungeonAvailDays[(int)mode];

		//iterate
		for (int i = 0; i < 7; ++i)
		{
			// The loop count is fixed at 7, so each mode must keep seven day lists. With fewer,
			// this indexing throws; with more, the extra lists are ignored.
			List<NetworkData.DailyElements> elems = availableDaysPerModeList[i];
			foreach (NetworkData.DailyElements el in elems)
			{
				// Short-circuit evaluation accepts AETHER without calling ConvertToWorldElem, so
				// AETHER never needs a world-element mapping. The list index i is cast directly to
				// DayOfWeek when it is added.
				if (el == NetworkData.DailyElements.AETHER || ManagerSettings.ConvertToWorldElem(el) == elem)
				{
					returnValue.Add ((DayOfWeek)i);
				}
			}
		}
		return returnValue;
	}
}


/// <summary>
/// Per-level equipment stat tables and the mapping from part ids to resource textures.
/// </summary>
public class EquipmentSettings
{
	/// <summary>
	/// Every table has five entries, covering indexes 0 through EquipMaxLevel. Raising
	/// EquipMaxLevel without extending the tables would make index lookups at the new top levels
	/// throw.
	/// </summary>
	public static readonly float[] ShieldStats = {1f, 1.2f, 1.5f, 1.8f, 2f};
	public static readonly float[] DoubleDamageStats = {0f, 0.05f, 0.08f, 0.12f, 0.15f};
	public static readonly float[] AutoBreakChargeRates = {0f, 0.0111f, 0.0125f, 0.014285f, 0.016667f};
	public static readonly int[] BreakLimitStats = {0, 1, 2, 3, 4};
	public static readonly int[] HealStats = {0, 1, 2, 3, 5};
	public static readonly float[] CritChance = {0f, 0.05f, 0.08f, 0.12f, 0.15f};
	public const int EquipMaxLevel = 4;
	
	/// <summary>
	/// Ids come in blocks of five, each block sharing one texture. For example, id 23 falls in
	/// 21–25 and gets the AIR_CRIT_PART texture. Ids outside 1–60, including 0 and negative values,
	/// return string.Empty.
	/// </summary>
	public static string GetEquipPartTexture(int id)
	{
		switch(id)
		{
			case 1: case 2: case 3: case 4: case 5:
                return ItemSettings.GetResourceTexture(ResourceType.BREAK_CHARGE_PART);
			case 6: case 7: case 8: case 9: case 10:
				return ItemSettings.GetResourceTexture(ResourceType.BREAK_LIMIT_PART);
			case 11: case 12: case 13: case 14: case 15:
				return ItemSettings.GetResourceTexture(ResourceType.HEAL_PART);
			case 16: case 17: case 18: case 19: case 20:
				return ItemSettings.GetResourceTexture(ResourceType.SHIELD_PART);
			case 21: case 22: case 23: case 24: case 25:
				return ItemSettings.GetResourceTexture(ResourceType.AIR_CRIT_PART);
			case 26: case 27: case 28: case 29: case 30:
				return ItemSettings.GetResourceTexture(ResourceType.FIRE_CRIT_PART);
			case 31: case 32: case 33: case 34: case 35:
				return ItemSettings.GetResourceTexture(ResourceType.EARTH_CRIT_PART);
			case 36: case 37: case 38: case 39: case 40:
				return ItemSettings.GetResourceTexture(ResourceType.WATER_CRIT_PART);
			case 41: case 42: case 43: case 44: case 45:
				return ItemSettings.GetResourceTexture(ResourceType.LIGHTNING_CRIT_PART);
			case 46: case 47: case 48: case 49: case 50:
				return ItemSettings.GetResourceTexture(ResourceType.MAGMA_CRIT_PART);
			case 51: case 52: case 53: case 54: case 55:
				return ItemSettings.GetResourceTexture(ResourceType.MUD_CRIT_PART);
			case 56: case 57: case 58: case 59: case 60:
				return ItemSettings.GetResourceTexture(ResourceType.ICE_CRIT_PART);
		}
		
		return string.Empty;
	}
}


/// <summary>
/// Boss rush formation points and level layout, break and camera constants.
/// </summary>
public static class GameModeSettings
{
	
	/// <summary>
	/// Reads CameraManager.Instance.CameraPosition.y during type initialization, so the Y offsets
	/// stay fixed at that value and do not follow later camera moves. The first and last of the
	/// five points are equal.
	/// </summary>
	public static readonly List<Vector3> BossRushDashFormation = new List<Vector3> { new Vector3(162.5f, 40 + CameraManager.Instance.CameraPosition.y, 10f),
												  new Vector3(120, 95 + CameraManager.Instance.CameraPosition.y, 10f),
												  new Vector3(162.5f, 145 + CameraManager.Instance.CameraPosition.y, 10f),
												  new Vector3(205, 95 + CameraManager.Instance.CameraPosition.y, 10f),
												  new Vector3(162.5f, 40 + CameraManager.Instance.CameraPosition.y, 10f) };
	
	public const float Level_MinDrawArea = 600f;
	public const float Level_MinFlockArea = 1900f;
	public const float Level_AgentArea = 75f;
	public const int Level_MinPolygonPt = 3;
	
	public const float Level_HUDBarHeight = 42.5f;
	
	/// <summary>
	/// Holds the cap on break count and the power needed per break.
	/// </summary>
	public const int Level_MaxBreakCount = 4;
	public const float Level_BreakPowerReq = 100f;
	
	public const float Level_CameraSpeed = 8f;
	
	
	public const float DrawStart_AgentArea = 10f;
	/// <summary>
	/// The integer literal 6 is implicitly converted to this float constant.
	/// </summary>
	public const float BOSS_RUSH_DAMPENING_MULTIPLIER = 6;
	
	
}


/// <summary>
/// Product ids for the in-app purchase store.
/// </summary>
public static class IAPSettings
{
	/// <summary>
	/// IAPPackageName is mutable, but IAPAetherPacks is built from it once during type
	/// initialization, so later changes to the name do not reach the array.
	/// </summary>
	public static string IAPPackageName = "darkdot.consumable";
	/// <summary>
	/// Each pack id is the package name plus a suffix, so the first entry is
	/// "darkdot.consumable.38.aether". The last entry is a full literal that does not use the
	/// package-name prefix.
	/// </summary>
	public static readonly string[] IAPAetherPacks = {
											IAPPackageName + ".38.aether",
											IAPPackageName + ".238.aether",
											IAPPackageName + ".758.aether",
											IAPPackageName + ".1758.aether",
											IAPPackageName + ".3880.aether",
											"darkdot.king.bundle"
										};
}
