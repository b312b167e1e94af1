/*
 * Holds the game's reward and shop tables as static data and turns reward entries, int arrays of
 * {resource type, amount}, into changes to the player's save game, darklet inventory and equipment
 * tokens. ProcessReward is the hub: the List overload grants each entry in bulk mode and saves
 * once at the end, while a direct single-entry call saves after its own grant. Random XP darklet
 * grants queue the concrete type they rolled for ResolveXPDarklet to hand back front first, and
 * SPECIFIED_DARKLET grants walk SpecifiedDarkletRedemption with a cursor that the List and
 * ResourceType overloads reset to zero. GetResourceTexture and GetResourceName map a type to an
 * icon path and a localized label, GetStoryStageReward builds level-scaled stage rewards, and
 * GenerateLuckyWheelRewards fills the sixteen-slot wheel and stores it through the save game.
 * Every field is static, so all of this state is shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Assertions;
public static class ItemSettings
{
	/// <summary>
	/// Matches the seven {resource type, amount} entries in each inner list of DailyLoginRewards,
	/// so a tier index taken from 0 up to this value minus one stays inside a cycle's list.
	/// </summary>
	public const int MaximumLoginBonusTier = 7;
	/// <summary>
	/// Matches the three inner lists of DailyLoginRewards; a cycle index from 0 to 2 selects one of
	/// them.
	/// </summary>
	public const int MaximumLoginBonusCycle = 3;
	/// <summary>
	/// Matches the nine level lists under each category of DailyDungeonRewards, Level 1 to Level 9
	/// sitting at indices 0 to 8.
	/// </summary>
	public const int maxElementalLvl = 9;
	public const float FreeCommonMorphDelay = 0f;
	public const float FreeRareMorphDelay = 24f;
	public const int MaxFreeCommonMorphs = 3;
	public const int MaxFreeRareMorphs = 1;
	public const int MaxFreeAdsMorphs = 1;
	public const int MaxFreeAdsPremiumRedemptions = 0;
	public const int MaxFreeAdsElemateriaRedemptions = 5;
	/// <summary>
	/// Equals the number of PremiumBundles members before Total, FREE through TIER_5, which is also
	/// the numeric value of PremiumBundles.Total.
	/// </summary>
	public const int PremiumPurchaseTiers = 6;
	/// <summary>
	/// Equals NonPremiumBundles.Total and the row count of both GoldPurchaseNumbers and
	/// OrbPurchaseNumbers, so all three can share one loop bound.
	/// </summary>
	public const int NonPremiumPurchaseTiers = 4;
	#region Download Rewards
	/// <summary>
	/// Each entry is the length-2 {resource type, amount} form that ProcessReward(int[]) accepts,
	/// so the whole list can go straight to ProcessReward(List&lt;int[]&gt;). The core part bundle
	/// entry hands its 10 to each of Equipments 0, 1 and 3, which by GetEquipInst's mapping are the
	/// break charge, break limit and shield parts, 30 tokens in all.
	/// </summary>
	public static readonly List<int[]> DownloadRewards = new List<int[]>
	{
		new int[] {(int)ResourceType.PURE_AETHER, 100}, new int[] {(int)ResourceType.PREMIUM_GACHA, 2}, new int[] {(int)ResourceType.DOWNLOAD_REWARD_CORE_PART_BUNDLE, 10}
	};
	#endregion
	/// <summary>
	/// Queue of the concrete small XP darklet types rolled by SMALL_XP_DARKLET_RANDOM grants:
	/// ProcessReward appends each one after granting it and ResolveXPDarklet removes from the
	/// front, so they come back in grant order.
	/// </summary>
	public static List<ResourceType> SmallXPDarkletRedemption = new List<ResourceType>();
	/// <summary>
	/// Same queue for MED_XP_DARKLET_RANDOM grants, filled by ProcessReward and drained front first
	/// by ResolveXPDarklet.
	/// </summary>
	public static List<ResourceType> MediumXPDarkletRedemption = new List<ResourceType>();
	/// <summary>
	/// Same queue for LARGE_XP_DARKLET_RANDOM grants, filled by ProcessReward and drained front
	/// first by ResolveXPDarklet.
	/// </summary>
	public static List<ResourceType> LargeXPDarkletRedemption = new List<ResourceType>();
	/// <summary>
	/// Cursor into SpecifiedDarkletRedemption for SPECIFIED_DARKLET grants. Each successful grant
	/// moves it on by one; the List and ResourceType overloads of ProcessReward set it back to 0,
	/// while direct ProcessReward(int[]) calls keep advancing from wherever it stands.
	/// </summary>
	private static int m_currSpecifiedDarkletRedemptionIndex = 0;
	/// <summary>
	/// The SPECIFIED_DARKLET case reads each entry as {darklet type id, level, count}: an entry {t,
	/// 5, 2} grants two darklets of type t at level 5. ProcessReward only reads entries through the
	/// cursor; PopSpecifiedDarkletRedemptionItem is what removes them, from the front.
	/// </summary>
	public static List<int[]> SpecifiedDarkletRedemption = new List<int[]>();
	#region Daily Login Rewards
	/// <summary>
	/// Three lists of seven {resource type, amount} entries, sized by MaximumLoginBonusCycle and
	/// MaximumLoginBonusTier. RANDOM XP darklet and RANDOM_CORE_PART entries are only rolled when
	/// ProcessReward grants them, so the third list's {RANDOM_CORE_PART, 3} makes three independent
	/// part draws that may land on the same part.
	/// </summary>
	public static readonly List<List<int[]>> DailyLoginRewards = new List<List<int[]>>
	{
		new List<int[]>()
		{
			new int[] {(int)ResourceType.SMALL_XP_DARKLET_RANDOM, 1},
			new int[] {(int)ResourceType.ORB_BUNDLE, 10},
			new int[] {(int)ResourceType.ELEMATARIA, 200},
			new int[] {(int)ResourceType.MED_XP_DARKLET_RANDOM, 2},
			new int[] {(int)ResourceType.PURE_AETHER, 30},
			new int[] {(int)ResourceType.ORB_BUNDLE, 20},
			new int[] {(int)ResourceType.PREMIUM_GACHA, 2}
		},
		new List<int[]>()
		{
			new int[] {(int)ResourceType.ELEMATARIA, 100},
			new int[] {(int)ResourceType.SMALL_XP_DARKLET_RANDOM, 1},
			new int[] {(int)ResourceType.ORB_BUNDLE, 15},
			new int[] {(int)ResourceType.PREMIUM_GACHA, 1},
			new int[] {(int)ResourceType.ELEMATARIA, 300},
			new int[] {(int)ResourceType.PURE_AETHER, 30},
			new int[] {(int)ResourceType.LARGE_XP_DARKLET_RANDOM, 2}
		},
		new List<int[]>()
		{
			new int[] {(int)ResourceType.ORB_BUNDLE, 10},
			new int[] {(int)ResourceType.ELEMATARIA, 100},
			new int[] {(int)ResourceType.SMALL_XP_DARKLET_RANDOM, 2},
			new int[] {(int)ResourceType.RANDOM_CORE_PART, 1},
			new int[] {(int)ResourceType.ORB_BUNDLE, 20},
			new int[] {(int)ResourceType.ELEMATARIA, 300},
			new int[] {(int)ResourceType.RANDOM_CORE_PART, 3}
		},
	};
	#endregion
	#region Daily Dungeon Rewards
	/// <summary>
	/// Indexed [category][level][tier]: category 0 holds XP darklets, 1 orbs and 2 core parts,
	/// level 0 to 8 stands for Level 1 to 9, and each filled level has three tiers, each a list of
	/// {resource type, amount} entries. Example: [0][1][2] gives 2 small, 2 medium and 2 large air
	/// XP darklets, and [1][3][1] gives 36 fire orbs. The core part triples match the ones
	/// GenerateLuckyWheelRewards picks from for the blended elements.
	/// </summary>
	public static readonly List<List<List<List<int[]>>>> DailyDungeonRewards = new List<List<List<List<int[]>>>>
	{
		#region XP Darklets
		new List<List<List<int[]>>>
		{
			#region Level 1
			// This level holds no tiers, and reading a tier from an empty List throws
			// ArgumentOutOfRangeException. The orb category fills only levels 2, 4, 6 and 8 and
			// the core part category only 3, 5, 7 and 9, so their other levels are empty in the
			// same way.
			new List<List<int[]>>(),
			#endregion
			#region Level 2
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_AIR, 4} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_AIR, 3}, new int[] {(int)ResourceType.MED_XP_DARKLET_AIR, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_AIR, 2}, new int[] {(int)ResourceType.MED_XP_DARKLET_AIR, 2}, new int[] {(int)ResourceType.LARGE_XP_DARKLET_AIR, 2} }
			},
			#endregion
			#region Level 3
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_LIGHTNING, 4} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_LIGHTNING, 3}, new int[] {(int)ResourceType.MED_XP_DARKLET_LIGHTNING, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_LIGHTNING, 2}, new int[] {(int)ResourceType.MED_XP_DARKLET_LIGHTNING, 2}, new int[] {(int)ResourceType.LARGE_XP_DARKLET_LIGHTNING, 2} }
			},
			#endregion
			#region Level 4
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_FIRE, 4} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_FIRE, 3}, new int[] {(int)ResourceType.MED_XP_DARKLET_FIRE, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_FIRE, 2}, new int[] {(int)ResourceType.MED_XP_DARKLET_FIRE, 2}, new int[] {(int)ResourceType.LARGE_XP_DARKLET_FIRE, 2} }
			},
			#endregion
			#region Level 5
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_MAGMA, 4} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_MAGMA, 3}, new int[] {(int)ResourceType.MED_XP_DARKLET_MAGMA, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_MAGMA, 2}, new int[] {(int)ResourceType.MED_XP_DARKLET_MAGMA, 2}, new int[] {(int)ResourceType.LARGE_XP_DARKLET_MAGMA, 2} }
			},
			#endregion
			#region Level 6
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_EARTH, 4} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_EARTH, 3}, new int[] {(int)ResourceType.MED_XP_DARKLET_EARTH, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_EARTH, 2}, new int[] {(int)ResourceType.MED_XP_DARKLET_EARTH, 2}, new int[] {(int)ResourceType.LARGE_XP_DARKLET_EARTH, 2} }
			},
			#endregion
			#region Level 7
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_MUD, 4} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_MUD, 3}, new int[] {(int)ResourceType.MED_XP_DARKLET_MUD, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_MUD, 2}, new int[] {(int)ResourceType.MED_XP_DARKLET_MUD, 2}, new int[] {(int)ResourceType.LARGE_XP_DARKLET_MUD, 2} }
			},
			#endregion
			#region Level 8
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_WATER, 4} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_WATER, 3}, new int[] {(int)ResourceType.MED_XP_DARKLET_WATER, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_WATER, 2}, new int[] {(int)ResourceType.MED_XP_DARKLET_WATER, 2}, new int[] {(int)ResourceType.LARGE_XP_DARKLET_WATER, 2} }
			},
			#endregion
			#region Level 9
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_ICE, 4} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_ICE, 3}, new int[] {(int)ResourceType.MED_XP_DARKLET_ICE, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.SMALL_XP_DARKLET_ICE, 2}, new int[] {(int)ResourceType.MED_XP_DARKLET_ICE, 2}, new int[] {(int)ResourceType.LARGE_XP_DARKLET_ICE, 2} }
			}
			#endregion
		},
		#endregion
		#region Orbs
		new List<List<List<int[]>>>
		{
			#region Level 1
			new List<List<int[]>>(),
			#endregion
			#region Level 2
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.AIR_ORB, 16} },
				new List<int[]>() { new int[] {(int)ResourceType.AIR_ORB, 36} },
				new List<int[]>() { new int[] {(int)ResourceType.AIR_ORB, 56} }
			},
			#endregion
			#region Level 3
			new List<List<int[]>>(),
			#endregion
			#region Level 4
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.FIRE_ORB, 16} },
				new List<int[]>() { new int[] {(int)ResourceType.FIRE_ORB, 36} },
				new List<int[]>() { new int[] {(int)ResourceType.FIRE_ORB, 56} }
			},
			#endregion
			#region Level 5
			new List<List<int[]>>(),
			#endregion
			#region Level 6
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.EARTH_ORB, 16} },
				new List<int[]>() { new int[] {(int)ResourceType.EARTH_ORB, 36} },
				new List<int[]>() { new int[] {(int)ResourceType.EARTH_ORB, 56} }
			},
			#endregion
			#region Level 7
			new List<List<int[]>>(),
			#endregion
			#region Level 8
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.WATER_ORB, 16} },
				new List<int[]>() { new int[] {(int)ResourceType.WATER_ORB, 36} },
				new List<int[]>() { new int[] {(int)ResourceType.WATER_ORB, 56} }
			},
			#endregion
			#region Level 9
			new List<List<int[]>>()
			#endregion
		},
		#endregion
		#region Core Parts
		new List<List<List<int[]>>>
		{
			#region Level 1
			new List<List<int[]>>(),
			#endregion
			#region Level 2
			new List<List<int[]>>(),
			#endregion
			#region Level 3
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.BREAK_CHARGE_PART, 1}, new int[] {(int)ResourceType.LIGHTNING_CRIT_PART, 1}, new int[] {(int)ResourceType.AIR_CRIT_PART, 1} },
				new List<int[]>() { new int[] {(int)ResourceType.BREAK_CHARGE_PART, 2}, new int[] {(int)ResourceType.LIGHTNING_CRIT_PART, 2}, new int[] {(int)ResourceType.AIR_CRIT_PART, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.BREAK_CHARGE_PART, 4}, new int[] {(int)ResourceType.LIGHTNING_CRIT_PART, 4}, new int[] {(int)ResourceType.AIR_CRIT_PART, 4} }
			},
			#endregion
			#region Level 4
			new List<List<int[]>>(),
			#endregion
			#region Level 5
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.BREAK_LIMIT_PART, 1}, new int[] {(int)ResourceType.MAGMA_CRIT_PART, 1}, new int[] {(int)ResourceType.FIRE_CRIT_PART, 1} },
				new List<int[]>() { new int[] {(int)ResourceType.BREAK_LIMIT_PART, 2}, new int[] {(int)ResourceType.MAGMA_CRIT_PART, 2}, new int[] {(int)ResourceType.FIRE_CRIT_PART, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.BREAK_LIMIT_PART, 4}, new int[] {(int)ResourceType.MAGMA_CRIT_PART, 4}, new int[] {(int)ResourceType.FIRE_CRIT_PART, 4} }
			},
			#endregion
			#region Level 6
			new List<List<int[]>>(),
			#endregion
			#region Level 7
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.HEAL_PART, 1}, new int[] {(int)ResourceType.MUD_CRIT_PART, 1}, new int[] {(int)ResourceType.EARTH_CRIT_PART, 1} },
				new List<int[]>() { new int[] {(int)ResourceType.HEAL_PART, 2}, new int[] {(int)ResourceType.MUD_CRIT_PART, 2}, new int[] {(int)ResourceType.EARTH_CRIT_PART, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.HEAL_PART, 4}, new int[] {(int)ResourceType.MUD_CRIT_PART, 4}, new int[] {(int)ResourceType.EARTH_CRIT_PART, 4} }
			},
			#endregion
			#region Level 8
			new List<List<int[]>>(),
			#endregion
			#region Level 9
			new List<List<int[]>>
			{
				new List<int[]>() { new int[] {(int)ResourceType.SHIELD_PART, 1}, new int[] {(int)ResourceType.ICE_CRIT_PART, 1}, new int[] {(int)ResourceType.WATER_CRIT_PART, 1} },
				new List<int[]>() { new int[] {(int)ResourceType.SHIELD_PART, 2}, new int[] {(int)ResourceType.ICE_CRIT_PART, 2}, new int[] {(int)ResourceType.WATER_CRIT_PART, 2} },
				new List<int[]>() { new int[] {(int)ResourceType.SHIELD_PART, 4}, new int[] {(int)ResourceType.ICE_CRIT_PART, 4}, new int[] {(int)ResourceType.WATER_CRIT_PART, 4} }
			}
			#endregion
		}
		#endregion
	};
	#endregion
	#region Pack Purchase Numbers
	/// <summary>
	/// Each row has two values. The first row uses -1 in its second column.
	/// </summary>
	/// <summary>
	/// The Pure Aether bundles of the cash shop, by their row of PremiumPurchaseNumbers: the free
	/// one first, then the five for sale.
	/// </summary>
	public enum PremiumBundles
	{
		FREE,
		TIER_1,
		TIER_2,
		TIER_3,
		TIER_4,
		TIER_5,
		/// <summary>
		/// Total is 6, equal to PremiumPurchaseTiers, so it serves as a loop bound over FREE to
		/// TIER_5 and as the count of named bundles.
		/// </summary>
		Total
	}
	/// <summary>
	/// The Elemateria and orb bundles, by their row of GoldPurchaseNumbers and OrbPurchaseNumbers.
	/// </summary>
	public enum NonPremiumBundles
	{
		FREE,
		TIER_1,
		TIER_2,
		TIER_3,
		/// <summary>
		/// Total is 4, equal to NonPremiumPurchaseTiers and to the row counts of
		/// GoldPurchaseNumbers and OrbPurchaseNumbers.
		/// </summary>
		Total
	}
	/// <summary>
	/// An item as the reward lists hold it: {resource type, amount}.
	/// </summary>
	public static int[] New(ResourceType type, int amount)
	{
		// The cast stores the enum's underlying int, so ProcessReward's (ResourceType)reward[0]
		// cast gets back the same type; the result has length 2, the only length
		// ProcessReward(int[]) accepts.
		return new int[] { (int)type, amount };
	}
	/// <summary>
	/// Loops bounded by PremiumBundles.Total or PremiumPurchaseTiers visit rows 0 to 5 only, FREE
	/// to TIER_5; the seventh row, {188, 0}, is reached only by index 6. The second column of rows
	/// 1 to 5 rises with the first.
	/// </summary>
	public static readonly float[][] PremiumPurchaseNumbers = new float[][]
	{
		new float[] {5f, -1f},
		new float[] {38f, 1.28f}, new float[] {238f, 5.98f}, new float[] {758f, 15.98f}, new float[] {1758f, 35.98f}, new float[] {3880f, 74.98f},
		new float[] {188f, 0f}
	};
	/// <summary>
	/// Four rows lining up with NonPremiumBundles FREE to TIER_3, each {first value, second value},
	/// with -1 in the second column of the FREE row as in the premium table.
	/// </summary>
	public static readonly int[][] GoldPurchaseNumbers = new int[][]
	{
		new int[] {300, -1}, new int[] {1600, 80}, new int[] {8000, 360}, new int[] {26000, 1000}
	};
	/// <summary>
	/// Each row's first value is exactly one fifth of the same row in GoldPurchaseNumbers (300 / 5
	/// = 60, 26000 / 5 = 5200) and the second values are identical, so the two tables move together
	/// when a tier changes.
	/// </summary>
	public static readonly int[][] OrbPurchaseNumbers = new int[][]
	{
		new int[] {60, -1}, new int[] {320, 80}, new int[] {1600, 360}, new int[] {5200, 1000}
	};
	public const int Shop_BulkAmount			= 10;

	public const int Shop_CommonCost			= 200;
	public const int Shop_ElemCost				= 80;
	public const int Shop_PremiumCost			= 80;
	/// <summary>
	/// Applied as a multiplier, 0.9 keeps 90 percent of a value: a cost of 200 becomes 180 and a
	/// cost of 80 becomes 72.
	/// </summary>
	public const float ConsumablesVIPDiscountMult = 0.9f;
	#endregion
	#region Boss Rush
	/// <summary>
	/// Stays null until LoadBossRushRewards builds it, so reading it earlier throws a
	/// NullReferenceException.
	/// </summary>
	public static Dictionary<int, int[]> BossRushRewards;
	/// <summary>
	/// Entries are {resource type, amount, key}, with keys running 3 to 27 in steps of 3. Being
	/// three long, they are not in the form ProcessReward(int[]) accepts; LoadBossRushRewards turns
	/// each into a two-value entry stored under its key.
	/// </summary>
	public static readonly List<int[]> BossRushRewardsList = new List<int[]>
	{
		new int[] {(int)ResourceType.ORB_BUNDLE, 4, 3},
		new int[] {(int)ResourceType.ORB_BUNDLE, 8, 6},
		new int[] {(int)ResourceType.UNCOMMON_GACHA, 1, 9},
		new int[] {(int)ResourceType.CORE_PART_BUNDLE, 1, 12},
		new int[] {(int)ResourceType.CORE_PART_BUNDLE, 2, 15},
		new int[] {(int)ResourceType.ORB_BUNDLE, 24, 18},
		new int[] {(int)ResourceType.PREMIUM_GACHA, 1, 21},
		new int[] {(int)ResourceType.CORE_PART_BUNDLE, 3, 24},
		new int[] {(int)ResourceType.PREMIUM_GACHA, 2, 27}
	};
	#endregion
	#region Lucky Wheel
	public static readonly List<int> LuckyWheelResetTimes = new List<int>() { 9, 18 };
	public static int LuckyWheelNumRegularRolls = 1;
	public static int LuckyWheelNumAdsRolls = 1;
	/// <summary>
	/// Seven commons, three uncommons and two rares fill 12 of the 16 wheel slots;
	/// GenerateLuckyWheelRewards leaves the other four, slots 5, 6, 9 and 10, as two-element arrays
	/// it does not fill.
	/// </summary>
	private const int m_luckyWheelNumCommonRewards = 7;
	private const int m_luckyWheelNumUncommonRewards = 3;
	/// <summary>
	/// Two rare slots: GenerateLuckyWheelRewards keeps this count minus one random draw from
	/// LuckyWheelRareRewardsMasterList and then adds a {PREMIUM_GACHA, 1} entry to reach it.
	/// </summary>
	private const int m_luckyWheelNumRareRewards = 2;
	/// <summary>
	/// GenerateLuckyWheelRewards keeps a random 7 of these 10 entries. The two
	/// SMALL_XP_DARKLET_RANDOM entries are separate arrays, so both may survive; ORB_BUNDLE and
	/// SMALL_XP_DARKLET_RANDOM survivors get a concrete type written into a clone, leaving these
	/// master arrays untouched.
	/// </summary>
	private static readonly List<int[]> LuckyWheelCommonRewardsMasterList = new List<int[]>
	{
		new int[] {(int)ResourceType.ELEMATARIA, 50},
		new int[] {(int)ResourceType.ELEMATARIA, 80},
		new int[] {(int)ResourceType.ELEMATARIA, 100},
		new int[] {(int)ResourceType.ORB_BUNDLE, 10},
		new int[] {(int)ResourceType.ORB_BUNDLE, 12},
		new int[] {(int)ResourceType.PURE_AETHER, 5},
		new int[] {69, 20},
		new int[] {(int)ResourceType.SMALL_XP_DARKLET_RANDOM, 1},
		new int[] {(int)ResourceType.SMALL_XP_DARKLET_RANDOM, 1},
		new int[] {(int)ResourceType.COMMON_GACHA, 1}
	};
	/// <summary>
	/// GenerateLuckyWheelRewards keeps a random 3 of these 6; a kept ORB_BUNDLE,
	/// MED_XP_DARKLET_RANDOM or CORE_PART_BUNDLE is rewritten on a clone into a concrete orb,
	/// medium XP darklet or core part type.
	/// </summary>
	private static readonly List<int[]> LuckyWheelUncommonRewardsMasterList = new List<int[]>
	{
		new int[] {(int)ResourceType.ELEMATARIA, 200},
		new int[] {(int)ResourceType.ORB_BUNDLE, 60},
		new int[] {(int)ResourceType.PURE_AETHER, 20},
		new int[] {(int)ResourceType.CORE_PART_BUNDLE, 1},
		new int[] {(int)ResourceType.MED_XP_DARKLET_RANDOM, 2},
		new int[] {(int)ResourceType.UNCOMMON_GACHA, 1}
	};
	/// <summary>
	/// Only one of these three survives each generation; its partner on the wheel is always the
	/// PREMIUM_GACHA entry GenerateLuckyWheelRewards adds.
	/// </summary>
	private static readonly List<int[]> LuckyWheelRareRewardsMasterList = new List<int[]>
	{
		new int[] {(int)ResourceType.PURE_AETHER, 100},
		new int[] {(int)ResourceType.CORE_PART_BUNDLE, 3},
		new int[] {(int)ResourceType.LARGE_XP_DARKLET_RANDOM, 2}
	};
	/// <summary>
	/// Exposes the private rare count, 2, which is also how many slot indices
	/// GenerateLuckyWheelRewards records in LuckyWheelRareRewardIndices.
	/// </summary>
	public static int LuckyWheelNumRareRewards { get { return m_luckyWheelNumRareRewards; } }
	/// <summary>
	/// 16 slots: 7 common, 3 uncommon and 2 rare slots plus the four slots 5, 6, 9 and 10.
	/// </summary>
	public const int LuckyWheelNumRewardSlots = 16;
	/// <summary>
	/// Null until GenerateLuckyWheelRewards runs; each run assigns a new array, so a reference kept
	/// from an earlier run still holds the old wheel.
	/// </summary>
	public static int[][] LuckyWheelRewards;
	/// <summary>
	/// The three chances add up to 1.0: 0.8 + 0.15 + 0.05.
	/// </summary>
	public const float LuckyWheelCommonRewardChance = 0.8f;
	public const float LuckyWheelUncommonRewardChance = 0.15f;
	public const float LuckyWheelRareRewardChance = 0.05f;
	#endregion
	/// <summary>
	/// Removes only specified darklet
	/// </summary>
	public static int[] PopSpecifiedDarkletRedemptionItem()
	{
		// Front-first removal: returns the oldest entry or null on an empty list, so a caller
		// checks for null before reading its {type id, level, count} values. RemoveAt(0) shifts
		// every later entry down one place, which also shifts the entry
		// m_currSpecifiedDarkletRedemptionIndex points at.
		if ( SpecifiedDarkletRedemption.Count > 0 )
		{
			int[] reward = SpecifiedDarkletRedemption[0];
			SpecifiedDarkletRedemption.RemoveAt( 0 );
			return reward;
		}
		return null;
	}

	/// <summary>
	/// True for the 24 per-element XP darklets (three sizes of eight elements), the eight named
	/// darklet types and SPECIFIED_DARKLET. The RANDOM and BUNDLE XP types, currencies, orbs, core
	/// parts and morph types all fall through to false.
	/// </summary>
	public static bool IsGachaResource(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.SMALL_XP_DARKLET_AIR:
			case ResourceType.SMALL_XP_DARKLET_LIGHTNING:
			case ResourceType.SMALL_XP_DARKLET_FIRE:
			case ResourceType.SMALL_XP_DARKLET_MAGMA:
			case ResourceType.SMALL_XP_DARKLET_EARTH:
			case ResourceType.SMALL_XP_DARKLET_MUD:
			case ResourceType.SMALL_XP_DARKLET_WATER:
			case ResourceType.SMALL_XP_DARKLET_ICE:
			case ResourceType.MED_XP_DARKLET_AIR:
			case ResourceType.MED_XP_DARKLET_LIGHTNING:
			case ResourceType.MED_XP_DARKLET_FIRE:
			case ResourceType.MED_XP_DARKLET_MAGMA:
			case ResourceType.MED_XP_DARKLET_EARTH:
			case ResourceType.MED_XP_DARKLET_MUD:
			case ResourceType.MED_XP_DARKLET_WATER:
			case ResourceType.MED_XP_DARKLET_ICE:
			case ResourceType.LARGE_XP_DARKLET_AIR:
			case ResourceType.LARGE_XP_DARKLET_LIGHTNING:
			case ResourceType.LARGE_XP_DARKLET_FIRE:
			case ResourceType.LARGE_XP_DARKLET_MAGMA:
			case ResourceType.LARGE_XP_DARKLET_EARTH:
			case ResourceType.LARGE_XP_DARKLET_MUD:
			case ResourceType.LARGE_XP_DARKLET_WATER:
			case ResourceType.LARGE_XP_DARKLET_ICE:
			case ResourceType.PANDARKLET:
			case ResourceType.SHADED_HEART_DARKLET:
			case ResourceType.LEVEL_10_PANDARKLET:
			case ResourceType.LEVEL_10_SHADED_HEART_DARKLET:
			case ResourceType.LEVEL_3_PURE_AETHER_BODY_DARKLET:
			case ResourceType.UNICORN_DARKLET:
			case ResourceType.DRAGON_DARKLET:
			case ResourceType.PHOENIX_DARKLET:
			case ResourceType.SPECIFIED_DARKLET:
				return true;
		}
		return false;
	}
	/// <summary>
	/// Returns an asset path for the type's icon, or string.Empty for any type without a case, such
	/// as SPECIFIED_DARKLET. Named darklet types construct and Init a DarkletInstance only to read
	/// DarkletTypeID, so each such call allocates a new instance.
	/// </summary>
	public static string GetResourceTexture(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.ELEMATARIA:
				return "Textures/GUI/MenuHUD/elemateria";
			case ResourceType.PURE_AETHER:
				return "Textures/GUI/MenuHUD/pureaether";
			case ResourceType.ENERGY:
				return "Textures/GUI/MenuHUD/energy";
			case ResourceType.AIR_ORB:
				return "Textures/GUI/IAP/iap_orbs_air";
			case ResourceType.FIRE_ORB:
				return "Textures/GUI/IAP/iap_orbs_fire";
			case ResourceType.EARTH_ORB:
				return "Textures/GUI/IAP/iap_orbs_earth";
			case ResourceType.WATER_ORB:
				return "Textures/GUI/IAP/iap_orbs_water";
			case ResourceType.AIR_AND_FIRE_ORB:
				return "Textures/GUI/IAP/iap_orbs_air_and_fire";
			case ResourceType.FIRE_AND_EARTH_ORB:
				return "Textures/GUI/IAP/iap_orbs_fire_and_earth";
			case ResourceType.EARTH_AND_WATER_ORB:
				return "Textures/GUI/IAP/iap_orbs_earth_and_water";
			case ResourceType.WATER_AND_AIR_ORB:
				return "Textures/GUI/IAP/iap_orbs_water_and_air";
			case ResourceType.ORB_BUNDLE:
				return "Textures/GUI/IAP/orblootimage";
			case ResourceType.BREAK_CHARGE_PART:
				return "Textures/GUI/Equipment/autochargecorefrag";
			case ResourceType.BREAK_LIMIT_PART:
				return "Textures/GUI/Equipment/maxchargecorefrag";
			case ResourceType.HEAL_PART:
				return "Textures/GUI/Equipment/healingcorefrag";
			case ResourceType.SHIELD_PART:
				return "Textures/GUI/Equipment/shieldcorefrag";
			case ResourceType.AIR_CRIT_PART:
				return "Textures/GUI/Equipment/aircorefrag";
			case ResourceType.EARTH_CRIT_PART:
				return "Textures/GUI/Equipment/earthcorefrag";
			case ResourceType.FIRE_CRIT_PART:
				return "Textures/GUI/Equipment/firecorefrag";
			case ResourceType.ICE_CRIT_PART:
				return "Textures/GUI/Equipment/icecorefrag";
			case ResourceType.LIGHTNING_CRIT_PART:
				return "Textures/GUI/Equipment/electriccorefrag";
			case ResourceType.MAGMA_CRIT_PART:
				return "Textures/GUI/Equipment/magmacorefrag";
			case ResourceType.MUD_CRIT_PART:
				return "Textures/GUI/Equipment/mudcorefrag";
			case ResourceType.WATER_CRIT_PART:
				return "Textures/GUI/Equipment/watercorefrag";
			case ResourceType.CORE_PART_BUNDLE:
				return "Textures/GUI/Equipment/coreslootimage";
			case ResourceType.COMMON_GACHA:
				return "Textures/GUI/Gacha/Common/icon_morph_common";
			case ResourceType.UNCOMMON_GACHA:
				return "Textures/GUI/Gacha/Common/icon_morph_uncommon";
			case ResourceType.PREMIUM_GACHA:
				return "Textures/GUI/Gacha/Common/icon_morph_rare";
			case ResourceType.SMALL_XP_DARKLET_BUNDLE:
				return "Textures/GUI/Gacha/Common/xpdarkletslootimage";
			// Each per-element XP darklet path uses the same number ProcessReward passes to new
			// DarkletInstance for that type, here 201 for the small air darklet, so icon and
			// granted darklet stay in step.
			case ResourceType.SMALL_XP_DARKLET_AIR:
				return "Gacha/201/thumbnail";
			case ResourceType.SMALL_XP_DARKLET_LIGHTNING:
				return "Gacha/204/thumbnail";
			case ResourceType.SMALL_XP_DARKLET_FIRE:
				return "Gacha/207/thumbnail";
			case ResourceType.SMALL_XP_DARKLET_MAGMA:
				return "Gacha/210/thumbnail";
			case ResourceType.SMALL_XP_DARKLET_EARTH:
				return "Gacha/213/thumbnail";
			case ResourceType.SMALL_XP_DARKLET_MUD:
				return "Gacha/216/thumbnail";
			case ResourceType.SMALL_XP_DARKLET_WATER:
				return "Gacha/219/thumbnail";
			case ResourceType.SMALL_XP_DARKLET_ICE:
				return "Gacha/222/thumbnail";
			// The RANDOM XP types show a generic size icon, because the concrete element is only
			// rolled when ProcessReward grants them.
			case ResourceType.SMALL_XP_DARKLET_RANDOM:
				return "Textures/GUI/Gacha/Common/icon_morph_xp_s";
			case ResourceType.MED_XP_DARKLET_BUNDLE:
				return "Textures/GUI/Gacha/Common/xpdarkletslootimage";
			case ResourceType.MED_XP_DARKLET_AIR:
				return "Gacha/202/thumbnail";
			case ResourceType.MED_XP_DARKLET_LIGHTNING:
				return "Gacha/205/thumbnail";
			case ResourceType.MED_XP_DARKLET_FIRE:
				return "Gacha/208/thumbnail";
			case ResourceType.MED_XP_DARKLET_MAGMA:
				return "Gacha/211/thumbnail";
			case ResourceType.MED_XP_DARKLET_EARTH:
				return "Gacha/214/thumbnail";
			case ResourceType.MED_XP_DARKLET_MUD:
				return "Gacha/217/thumbnail";
			case ResourceType.MED_XP_DARKLET_WATER:
				return "Gacha/220/thumbnail";
			case ResourceType.MED_XP_DARKLET_ICE:
				return "Gacha/223/thumbnail";
			case ResourceType.MED_XP_DARKLET_RANDOM:
				return "Textures/GUI/Gacha/Common/icon_morph_xp_m";
			case ResourceType.LARGE_XP_DARKLET_BUNDLE:
				return "Textures/GUI/Gacha/Common/xpdarkletslootimage";
			case ResourceType.LARGE_XP_DARKLET_AIR:
				return "Gacha/203/thumbnail";
			case ResourceType.LARGE_XP_DARKLET_LIGHTNING:
				return "Gacha/206/thumbnail";
			case ResourceType.LARGE_XP_DARKLET_FIRE:
				return "Gacha/209/thumbnail";
			case ResourceType.LARGE_XP_DARKLET_MAGMA:
				return "Gacha/212/thumbnail";
			case ResourceType.LARGE_XP_DARKLET_EARTH:
				return "Gacha/215/thumbnail";
			case ResourceType.LARGE_XP_DARKLET_MUD:
				return "Gacha/218/thumbnail";
			case ResourceType.LARGE_XP_DARKLET_WATER:
				return "Gacha/221/thumbnail";
			case ResourceType.LARGE_XP_DARKLET_ICE:
				return "Gacha/224/thumbnail";
			case ResourceType.LARGE_XP_DARKLET_RANDOM:
				return "Textures/GUI/Gacha/Common/icon_morph_xp_l";
			case ResourceType.RANDOM_CORE_PART:
				return "Textures/GUI/Equipment/randomcorepart";
			// The plain and level-10 types share one thumbnail; only GetResourceName tells them
			// apart.
			case ResourceType.PANDARKLET:
			case ResourceType.LEVEL_10_PANDARKLET:
				// The path is built from DarkletTypeID of the instance after Init, not from the
				// literal passed to the constructor.
				DarkletInstance dIPK = new DarkletInstance(67);
				dIPK.Init();
				return "Gacha/" + dIPK.DarkletTypeID + "/thumbnail";
			case ResourceType.SHADED_HEART_DARKLET:
			case ResourceType.LEVEL_10_SHADED_HEART_DARKLET:
				DarkletInstance dIHD = new DarkletInstance(3);
				dIHD.Init();
				return "Gacha/" + dIHD.DarkletTypeID + "/thumbnail";
			case ResourceType.LEVEL_3_PURE_AETHER_BODY_DARKLET:
				DarkletInstance dIPAB = new DarkletInstance(54);
				dIPAB.Init();
				return "Gacha/" + dIPAB.DarkletTypeID + "/thumbnail";
			case ResourceType.UNICORN_DARKLET:
				DarkletInstance dIU = new DarkletInstance(74);
				dIU.Init();
				return "Gacha/" + dIU.DarkletTypeID + "/thumbnail";
			case ResourceType.DRAGON_DARKLET:
				DarkletInstance dID = new DarkletInstance(77);
				dID.Init();
				return "Gacha/" + dID.DarkletTypeID + "/thumbnail";
			case ResourceType.PHOENIX_DARKLET:
				DarkletInstance dIP = new DarkletInstance(75);
				dIP.Init();
				return "Gacha/" + dIP.DarkletTypeID + "/thumbnail";
			// All three special core part bundle types share the coreslootimage icon with
			// CORE_PART_BUNDLE.
			case ResourceType.ELEM_CORE_PART_BUNDLE:
				return "Textures/GUI/Equipment/coreslootimage";
			case ResourceType.NON_ELEM_CORE_PART_BUNDLE:
				return "Textures/GUI/Equipment/coreslootimage";
			case ResourceType.DOWNLOAD_REWARD_CORE_PART_BUNDLE:
				return "Textures/GUI/Equipment/coreslootimage";
		}
		// Unmatched types yield string.Empty rather than null, so a null check does not catch
		// them.
		return string.Empty;
	}
	/// <summary>
	/// Builds a localized display name; names made of several parts join them with
	/// SceneText.Localized.Punctuation_Space. Types without a case, such as SPECIFIED_DARKLET,
	/// return string.Empty.
	/// </summary>
	public static string GetResourceName(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.ELEMATARIA:
				return SceneText.Localized.General_Elemateria;
			case ResourceType.PURE_AETHER:
				return SceneText.Localized.General_Premium;
			case ResourceType.ENERGY:
				return SceneText.Localized.General_Energy;
			case ResourceType.AIR_ORB:
				// Single-element orbs read as element name, a space, then the Orbs label.
				return SceneText.Localized.Element_Air + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs;
			case ResourceType.FIRE_ORB:
				return SceneText.Localized.Element_Fire + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs;
			case ResourceType.EARTH_ORB:
				return SceneText.Localized.Element_Earth + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs;
			case ResourceType.WATER_ORB:
				return SceneText.Localized.Element_Water + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs;
			case ResourceType.AIR_AND_FIRE_ORB:
				// Two-element orbs name both halves in full: Air, space, Orbs, space, And, space,
				// Fire, space, Orbs.
				return SceneText.Localized.Element_Air + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs + SceneText.Localized.Punctuation_Space +
					SceneText.Localized.General_And + SceneText.Localized.Punctuation_Space + SceneText.Localized.Element_Fire + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs;
			case ResourceType.FIRE_AND_EARTH_ORB:
				return SceneText.Localized.Element_Fire + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs + SceneText.Localized.Punctuation_Space +
					SceneText.Localized.General_And + SceneText.Localized.Punctuation_Space + SceneText.Localized.Element_Earth + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs;
			case ResourceType.EARTH_AND_WATER_ORB:
				return SceneText.Localized.Element_Earth + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs + SceneText.Localized.Punctuation_Space +
					SceneText.Localized.General_And + SceneText.Localized.Punctuation_Space + SceneText.Localized.Element_Water + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs;
			case ResourceType.WATER_AND_AIR_ORB:
				return SceneText.Localized.Element_Water + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs + SceneText.Localized.Punctuation_Space +
					SceneText.Localized.General_And + SceneText.Localized.Punctuation_Space + SceneText.Localized.Element_Air + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs;
			case ResourceType.ORB_BUNDLE:
				return SceneText.Localized.CashShop_OrbBundle;
			case ResourceType.BREAK_CHARGE_PART:
				// Core part names take the part's text from ResourcesManager by a fixed id and
				// append a space and the CorePart label.
				return ResourcesManager.Instance.GetString(401) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.BREAK_LIMIT_PART:
				return ResourcesManager.Instance.GetString(405) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.HEAL_PART:
				return ResourcesManager.Instance.GetString(409) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.SHIELD_PART:
				return ResourcesManager.Instance.GetString(413) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.AIR_CRIT_PART:
				return ResourcesManager.Instance.GetString(417) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.FIRE_CRIT_PART:
				return ResourcesManager.Instance.GetString(421) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.EARTH_CRIT_PART:
				return ResourcesManager.Instance.GetString(425) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.WATER_CRIT_PART:
				return ResourcesManager.Instance.GetString(429) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.ICE_CRIT_PART:
				return ResourcesManager.Instance.GetString(445) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.MAGMA_CRIT_PART:
				return ResourcesManager.Instance.GetString(437) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.MUD_CRIT_PART:
				return ResourcesManager.Instance.GetString(441) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.LIGHTNING_CRIT_PART:
				return ResourcesManager.Instance.GetString(433) + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_CorePart;
			case ResourceType.CORE_PART_BUNDLE:
				return SceneText.Localized.CashShop_CorePartBundle;
			case ResourceType.COMMON_GACHA:
				return SceneText.Localized.Shop_Common + SceneText.Localized.Punctuation_Space + SceneText.Localized.Shop_Darklet;
			case ResourceType.UNCOMMON_GACHA:
				return SceneText.Localized.Shop_Uncommon + SceneText.Localized.Punctuation_Space + SceneText.Localized.Shop_Darklet;
			case ResourceType.PREMIUM_GACHA:
				return SceneText.Localized.Shop_Rare + SceneText.Localized.Punctuation_Space + SceneText.Localized.Shop_Darklet;
			case ResourceType.SMALL_XP_DARKLET_BUNDLE:
				return SceneText.Localized.CashShop_SmallXpDarkletBundle;
			case ResourceType.SMALL_XP_DARKLET_AIR:
				// Per-element XP darklets take their whole name from ResourcesManager by id, with
				// nothing added here.
				return ResourcesManager.Instance.GetString(301);
			case ResourceType.SMALL_XP_DARKLET_LIGHTNING:
				return ResourcesManager.Instance.GetString(304);
			case ResourceType.SMALL_XP_DARKLET_FIRE:
				return ResourcesManager.Instance.GetString(307);
			case ResourceType.SMALL_XP_DARKLET_MAGMA:
				return ResourcesManager.Instance.GetString(310);
			case ResourceType.SMALL_XP_DARKLET_EARTH:
				return ResourcesManager.Instance.GetString(313);
			case ResourceType.SMALL_XP_DARKLET_MUD:
				return ResourcesManager.Instance.GetString(316);
			case ResourceType.SMALL_XP_DARKLET_WATER:
				return ResourcesManager.Instance.GetString(319);
			case ResourceType.SMALL_XP_DARKLET_ICE:
				return ResourcesManager.Instance.GetString(322);
			case ResourceType.SMALL_XP_DARKLET_RANDOM:
				return ResourcesManager.Instance.GetString(1007);
			case ResourceType.MED_XP_DARKLET_BUNDLE:
				return SceneText.Localized.CashShop_MedXpDarkletBundle;
			case ResourceType.MED_XP_DARKLET_AIR:
				return ResourcesManager.Instance.GetString(302);
			case ResourceType.MED_XP_DARKLET_LIGHTNING:
				return ResourcesManager.Instance.GetString(305);
			case ResourceType.MED_XP_DARKLET_FIRE:
				return ResourcesManager.Instance.GetString(308);
			case ResourceType.MED_XP_DARKLET_MAGMA:
				return ResourcesManager.Instance.GetString(311);
			case ResourceType.MED_XP_DARKLET_EARTH:
				return ResourcesManager.Instance.GetString(314);
			case ResourceType.MED_XP_DARKLET_MUD:
				return ResourcesManager.Instance.GetString(317);
			case ResourceType.MED_XP_DARKLET_WATER:
				return ResourcesManager.Instance.GetString(320);
			case ResourceType.MED_XP_DARKLET_ICE:
				return ResourcesManager.Instance.GetString(323);
			case ResourceType.MED_XP_DARKLET_RANDOM:
				return ResourcesManager.Instance.GetString(1008);
			case ResourceType.LARGE_XP_DARKLET_BUNDLE:
				return SceneText.Localized.CashShop_LargeXpDarkletBundle;
			case ResourceType.LARGE_XP_DARKLET_AIR:
				return ResourcesManager.Instance.GetString(303);
			case ResourceType.LARGE_XP_DARKLET_LIGHTNING:
				return ResourcesManager.Instance.GetString(306);
			case ResourceType.LARGE_XP_DARKLET_FIRE:
				return ResourcesManager.Instance.GetString(309);
			case ResourceType.LARGE_XP_DARKLET_MAGMA:
				return ResourcesManager.Instance.GetString(312);
			case ResourceType.LARGE_XP_DARKLET_EARTH:
				return ResourcesManager.Instance.GetString(315);
			case ResourceType.LARGE_XP_DARKLET_MUD:
				return ResourcesManager.Instance.GetString(318);
			case ResourceType.LARGE_XP_DARKLET_WATER:
				return ResourcesManager.Instance.GetString(321);
			case ResourceType.LARGE_XP_DARKLET_ICE:
				return ResourcesManager.Instance.GetString(324);
			case ResourceType.LARGE_XP_DARKLET_RANDOM:
				return ResourcesManager.Instance.GetString(1009);
			case ResourceType.RANDOM_CORE_PART:
				return SceneText.Localized.General_CorePart;
			// Named darklets build and Init a DarkletInstance to read its Name, so the label
			// follows the darklet's own data.
			case ResourceType.PANDARKLET:
				DarkletInstance dIPK = new DarkletInstance(67);
				dIPK.Init();
				return dIPK.Name;
			// Level-10 types prefix Gacha_LVL, a space, the literal "10" and a space to the base
			// name, matching the Level of 10 that ProcessReward sets when granting this type.
			case ResourceType.LEVEL_10_PANDARKLET:
				DarkletInstance dIP1PK = new DarkletInstance(67);
				dIP1PK.Init();
				return SceneText.Localized.Gacha_LVL + SceneText.Localized.Punctuation_Space + "10" + SceneText.Localized.Punctuation_Space + dIP1PK.Name;
			case ResourceType.SHADED_HEART_DARKLET:
				DarkletInstance dIHD = new DarkletInstance(3);
				dIHD.Init();
				return dIHD.Name;
			case ResourceType.UNICORN_DARKLET:
				DarkletInstance dIU = new DarkletInstance(74);
				dIU.Init();
				return dIU.Name;
			case ResourceType.DRAGON_DARKLET:
				DarkletInstance dID = new DarkletInstance(77);
				dID.Init();
				return dID.Name;
			case ResourceType.PHOENIX_DARKLET:
				DarkletInstance dIP = new DarkletInstance(75);
				dIP.Init();
				return dIP.Name;
			case ResourceType.LEVEL_10_SHADED_HEART_DARKLET:
				DarkletInstance dIP2HD = new DarkletInstance(3);
				dIP2HD.Init();
				return SceneText.Localized.Gacha_LVL + SceneText.Localized.Punctuation_Space + "10" + SceneText.Localized.Punctuation_Space + dIP2HD.Name;
			// The level-3 type gets the same prefix with "3", matching the Level of 3
			// ProcessReward gives it.
			case ResourceType.LEVEL_3_PURE_AETHER_BODY_DARKLET:
				DarkletInstance dIP1HD = new DarkletInstance(54);
				dIP1HD.Init();
				return SceneText.Localized.Gacha_LVL + SceneText.Localized.Punctuation_Space + "3" + SceneText.Localized.Punctuation_Space + dIP1HD.Name;
			// The three special bundle types share the CorePartBundle label with CORE_PART_BUNDLE.
			case ResourceType.ELEM_CORE_PART_BUNDLE:
				return SceneText.Localized.CashShop_CorePartBundle;
			case ResourceType.NON_ELEM_CORE_PART_BUNDLE:
				return SceneText.Localized.CashShop_CorePartBundle;
			case ResourceType.DOWNLOAD_REWARD_CORE_PART_BUNDLE:
				return SceneText.Localized.CashShop_CorePartBundle;
		}
		return string.Empty;
	}

	/// <summary>
	/// Turns a RANDOM XP darklet type into the concrete type granted earliest and not yet resolved,
	/// removing it from that size's queue. Returns NONE when the type is not one of the three
	/// RANDOM types or its queue is empty. Example: after SMALL_XP_DARKLET_RANDOM x2 rolled fire
	/// then ice, two calls return SMALL_XP_DARKLET_FIRE then SMALL_XP_DARKLET_ICE and a third
	/// returns NONE.
	/// </summary>
	public static ResourceType ResolveXPDarklet(ResourceType xpType){
		if(xpType == ResourceType.SMALL_XP_DARKLET_RANDOM && SmallXPDarkletRedemption.Count > 0){
			ResourceType nextResource = SmallXPDarkletRedemption[0];
			SmallXPDarkletRedemption.RemoveAt( 0 );
			return nextResource;
		}
		else if (xpType == ResourceType.MED_XP_DARKLET_RANDOM && MediumXPDarkletRedemption.Count > 0)
		{
			ResourceType nextResource = MediumXPDarkletRedemption[0];
			MediumXPDarkletRedemption.RemoveAt( 0 );
			return nextResource;
		}
		else if (xpType == ResourceType.LARGE_XP_DARKLET_RANDOM && LargeXPDarkletRedemption.Count > 0)
		{
			ResourceType nextResource = LargeXPDarkletRedemption[0];
			LargeXPDarkletRedemption.RemoveAt( 0 );
			return nextResource;
		}
		return ResourceType.NONE;
	}
	/// <summary>
	/// Maps the four single-element orb types to ElementOrbs; every other type, the two-element orb
	/// types included, logs an error in debug builds and returns NONE.
	/// </summary>
	public static ElementOrbs GetOrbType(ResourceType orbType)
	{
		switch (orbType){
			case ResourceType.AIR_ORB:
				return ElementOrbs.AIR;
			case ResourceType.EARTH_ORB:
				return ElementOrbs.EARTH;
			case ResourceType.FIRE_ORB:
				return ElementOrbs.FIRE;
			case ResourceType.WATER_ORB:
				return ElementOrbs.WATER;
		}
		if ( Debug.isDebugBuild ) { Debug.LogError( "Non-orb resource type inputted" ); }
		return ElementOrbs.NONE;
	}
	/// <summary>
	/// Maps each core part type to a fixed index of EquipmentManager.Instance.Equipments: break
	/// charge 0, break limit 1, heal 2, shield 3, air 4, fire 5, earth 6, water 7, lightning 8,
	/// magma 9, mud 10, ice 11. Other types log an error in debug builds and return null. The index
	/// sets in ProcessReward's bundle cases rely on this same numbering.
	/// </summary>
	public static EquipmentInstance GetEquipInst( ResourceType partType)
	{
		switch (partType)
		{
			case ResourceType.AIR_CRIT_PART:
				return EquipmentManager.Instance.Equipments[4];
			case ResourceType.BREAK_CHARGE_PART:
				return EquipmentManager.Instance.Equipments[0];
			case ResourceType.BREAK_LIMIT_PART:
				return EquipmentManager.Instance.Equipments[1];
			case ResourceType.EARTH_CRIT_PART:
				return EquipmentManager.Instance.Equipments[6];
			case ResourceType.FIRE_CRIT_PART:
				return EquipmentManager.Instance.Equipments[5];
			case ResourceType.HEAL_PART:
				return EquipmentManager.Instance.Equipments[2];
			case ResourceType.ICE_CRIT_PART:
				return EquipmentManager.Instance.Equipments[11];
			case ResourceType.LIGHTNING_CRIT_PART:
				return EquipmentManager.Instance.Equipments[8];
			case ResourceType.MAGMA_CRIT_PART:
				return EquipmentManager.Instance.Equipments[9];
			case ResourceType.MUD_CRIT_PART:
				return EquipmentManager.Instance.Equipments[10];
			case ResourceType.SHIELD_PART:
				return EquipmentManager.Instance.Equipments[3];
			case ResourceType.WATER_CRIT_PART:
				return EquipmentManager.Instance.Equipments[7];
		}
		if ( Debug.isDebugBuild ) { Debug.LogError( "Non-equipment part resource type inputted" ); }
		return null;
	}

	/// <summary>
	/// True only for a two-value entry whose type value lies between SMALL_XP_DARKLET_BUNDLE and
	/// LARGE_XP_DARKLET_RANDOM inclusive. Three-value entries, such as those from
	/// GetStoryStageReward, return false whatever their type.
	/// </summary>
	public static bool IsXPDarkletReward(int[] reward)
	{
		if (reward.Length != 2)
		{
			return false;
		}
		// The bounds compare raw enum values, so the answer follows ResourceType's numeric order:
		// any member whose value falls between these two counts as an XP darklet reward.
		if (reward[0] < (int)ResourceType.SMALL_XP_DARKLET_BUNDLE || reward[0] > (int)ResourceType.LARGE_XP_DARKLET_RANDOM)
		{			
			return false;
		}

		return true;	
	}
	/// <summary>
	/// Grants one unit of a type as a non-bulk call after resetting the specified darklet cursor,
	/// so a SPECIFIED_DARKLET passed here reads entry 0 of SpecifiedDarkletRedemption.
	/// </summary>
	public static void ProcessReward(ResourceType reward)
	{
		m_currSpecifiedDarkletRedemptionIndex = 0;
		int[] convertedReward = {(int)reward, 1};
		ProcessReward(convertedReward);
	}
	/// <summary>
	/// Grants every entry in bulk mode, then saves inventory, equipment and save game once. Bulk
	/// mode skips each entry's closing Save(true) and the server timestamp writes, but cases that
	/// save their own inventory still do so per entry, and RANDOM XP darklet cases recurse as
	/// non-bulk calls. Because of the cursor reset, the nth SPECIFIED_DARKLET entry in the list
	/// reads SpecifiedDarkletRedemption[n - 1].
	/// </summary>
	public static void ProcessReward(List<int[]> rewards)
	{
		m_currSpecifiedDarkletRedemptionIndex = 0;
		foreach ( int[] reward in rewards )
		{
			ProcessReward( reward, true );
		}
		// These three saves run once after the loop, even for an empty list.
		PlayerInventoryManager.Instance.SaveInventory();
		EquipmentManager.Instance.SaveInventory();
		SaveGameManager.Instance.SaveGame.Save( true );
	}
	/// <summary>
	/// Dispatches on reward[0] cast to ResourceType and uses reward[1] as an amount or a repeat
	/// count. An entry that is not exactly two long is logged in debug builds and dropped before
	/// any change or save. Types without a case change nothing, yet a non-bulk call still reaches
	/// the closing Save(true); an amount of zero or less makes the grant loops run no times while
	/// the saves after them still run.
	/// </summary>
	public static void ProcessReward(int[] reward, bool isBulkProcess = false)
	{
		if (reward.Length != 2)
		{
			if ( Debug.isDebugBuild ) { Debug.LogError( "Reward array not length 2" ); }
			return;
		}

		ResourceType resourceType = (ResourceType)reward[0];
		int amountOrAdditionalLvl = reward[1];
		switch (resourceType)
		{
			// The four single-element orb types go through GetOrbType, which has a case for each,
			// so it never returns NONE here.
			case ResourceType.AIR_ORB:
			case ResourceType.FIRE_ORB:
			case ResourceType.EARTH_ORB:
			case ResourceType.WATER_ORB:
				SaveGameManager.Instance.SaveGame.AddOrbs( GetOrbType( resourceType ), amountOrAdditionalLvl );
				break;
			// Two-element orbs grant the full amount to both elements: 5 AIR_AND_FIRE_ORB adds 5
			// air orbs and 5 fire orbs, 10 in all.
			case ResourceType.AIR_AND_FIRE_ORB:
				SaveGameManager.Instance.SaveGame.AddOrbs(ElementOrbs.AIR, amountOrAdditionalLvl, false);
				SaveGameManager.Instance.SaveGame.AddOrbs(ElementOrbs.FIRE, amountOrAdditionalLvl);
				break;
			case ResourceType.FIRE_AND_EARTH_ORB:
				SaveGameManager.Instance.SaveGame.AddOrbs(ElementOrbs.EARTH, amountOrAdditionalLvl, false);
				SaveGameManager.Instance.SaveGame.AddOrbs(ElementOrbs.FIRE, amountOrAdditionalLvl);
				break;
			case ResourceType.EARTH_AND_WATER_ORB:
				SaveGameManager.Instance.SaveGame.AddOrbs(ElementOrbs.EARTH, amountOrAdditionalLvl, false);
				SaveGameManager.Instance.SaveGame.AddOrbs(ElementOrbs.WATER, amountOrAdditionalLvl);
				break;
			case ResourceType.WATER_AND_AIR_ORB:
				SaveGameManager.Instance.SaveGame.AddOrbs(ElementOrbs.AIR, amountOrAdditionalLvl, false);
				SaveGameManager.Instance.SaveGame.AddOrbs(ElementOrbs.WATER, amountOrAdditionalLvl);
				break;
			case ResourceType.ORB_BUNDLE:
				// The loop runs over ElementOrbs values 0 to TOTALTYPES - 1, that is AIR, FIRE,
				// EARTH and WATER, so an amount of 10 adds 10 of each, 40 orbs in all.
				for (int i = 0; i < (int)ElementOrbs.TOTALTYPES; i++)
				{
					SaveGameManager.Instance.SaveGame.AddOrbs((ElementOrbs)i, amountOrAdditionalLvl, false);
				}
				// Only a non-bulk call stamps ServerSaveTimestamp with the server time, once with
				// false and once with true as the last argument, and starts
				// UserDataManager.SaveAsync; the List overload's closing saves do neither.
				if(!isBulkProcess)
				{
					SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), false);
					SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), true);
					UserDataManager.Instance.SaveAsync();
				}
				break;
			case ResourceType.BREAK_CHARGE_PART:
			case ResourceType.BREAK_LIMIT_PART:
			case ResourceType.HEAL_PART:
			case ResourceType.SHIELD_PART:
			case ResourceType.AIR_CRIT_PART:
			case ResourceType.LIGHTNING_CRIT_PART:
			case ResourceType.FIRE_CRIT_PART:
			case ResourceType.MAGMA_CRIT_PART:
			case ResourceType.EARTH_CRIT_PART:
			case ResourceType.MUD_CRIT_PART:
			case ResourceType.WATER_CRIT_PART:
			case ResourceType.ICE_CRIT_PART:
				// GetEquipInst has a case for each of these twelve types, so its null return is
				// not reached on this path; tokens go to the one matching equipment and equipment
				// is saved right away, bulk or not.
				GetEquipInst( resourceType ).AddTokens( amountOrAdditionalLvl );
				EquipmentManager.Instance.SaveInventory();
				break;
			case ResourceType.CORE_PART_BUNDLE:
				// Every instance in Equipments, however many, gets the full amount, and equipment
				// is saved once after the loop.
				foreach ( EquipmentInstance equipInst in EquipmentManager.Instance.Equipments )
				{
					equipInst.AddTokens( amountOrAdditionalLvl );
				}
				EquipmentManager.Instance.SaveInventory();
				break;
			case ResourceType.ELEMATARIA:
				SaveGameManager.Instance.SaveGame.AddGold(amountOrAdditionalLvl);
				// Same non-bulk timestamp and SaveAsync step as the ORB_BUNDLE case.
				if(!isBulkProcess)
				{
					SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), false);
					SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), true);
					UserDataManager.Instance.SaveAsync();
				}
				break;
			case ResourceType.PURE_AETHER:
				SaveGameManager.Instance.SaveGame.AddPremium(amountOrAdditionalLvl, false);
				// Same non-bulk timestamp and SaveAsync step as the ORB_BUNDLE case.
				if(!isBulkProcess)
				{
					SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), false);
					SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), true);
					UserDataManager.Instance.SaveAsync();
				}
				break;
			case ResourceType.ENERGY:
				SaveGameManager.Instance.SaveGame.GiftEnergy(amountOrAdditionalLvl);
				// Same non-bulk timestamp and SaveAsync step as the ORB_BUNDLE case.
				if(!isBulkProcess)
				{
					SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), false);
					SaveGameManager.Instance.SaveString("ServerSaveTimestamp", AWSAppDataManager.Instance.ServerTime().ToString(), true);
					UserDataManager.Instance.SaveAsync();
				}
				break;
			case ResourceType.COMMON_GACHA:
				// The morph counters are saved with Save() straight away, even in bulk mode, on
				// top of any later closing save.
				SaveGameManager.Instance.SaveGame.NumCollectedCommonMorph += amountOrAdditionalLvl;
				SaveGameManager.Instance.SaveGame.Save();
				break;
			case ResourceType.UNCOMMON_GACHA:
				// The current world picks the counter: the four base worlds take the whole amount
				// at once, while every other world falls to the default branch, which rolls each
				// unit separately.
				switch (SaveGameManager.Instance.SaveGame.CurrWorld)
				{
					case WorldElements.Earth:
						SaveGameManager.Instance.SaveGame.NumCollectedEarthMorph += amountOrAdditionalLvl;
						break;
					case WorldElements.Fire:
						SaveGameManager.Instance.SaveGame.NumCollectedFireMorph += amountOrAdditionalLvl;
						break;
					case WorldElements.Water:
						SaveGameManager.Instance.SaveGame.NumCollectedWaterMorph += amountOrAdditionalLvl;
						break;
					case WorldElements.Wind:
						SaveGameManager.Instance.SaveGame.NumCollectedAirMorph += amountOrAdditionalLvl;
						break;
					default:
					{
						int index;
						float randomf;
						WorldElements redemptionWorld;
						for (index = 0; index < amountOrAdditionalLvl; index++)
						{
							// The float overload of Random.Range can return 1.0 itself, which
							// lands on the second choice of a two-way split and on Water in the
							// four-way split.
							randomf = UnityEngine.Random.Range(0f, 1f);
							switch (SaveGameManager.Instance.SaveGame.CurrWorld)
							{
								// Each blended world splits evenly between its two base worlds.
								// Example: amount 3 in a Magma world with rolls 0.2, 0.7 and 0.4
								// adds 2 fire morphs and 1 earth morph.
								case WorldElements.Ice:
									redemptionWorld = (randomf < 0.5f) ? WorldElements.Water : WorldElements.Wind;
									break;
								case WorldElements.Lightning:
									redemptionWorld = (randomf < 0.5f) ? WorldElements.Wind : WorldElements.Fire;
									break;
								case WorldElements.Magma:
									redemptionWorld = (randomf < 0.5f) ? WorldElements.Fire : WorldElements.Earth;
									break;
								case WorldElements.Mud:
									redemptionWorld = (randomf < 0.5f) ? WorldElements.Earth : WorldElements.Water;
									break;
								// Worlds outside the eight named ones, Dark and Tutorial among
								// them, spread their units evenly across the four base worlds, a
								// quarter each.
								default:
									if (randomf < 0.25f) { redemptionWorld = WorldElements.Wind; }
									else if (randomf < 0.50f) { redemptionWorld = WorldElements.Fire; }
									else if (randomf < 0.75f) { redemptionWorld = WorldElements.Earth; }
									else { redemptionWorld = WorldElements.Water; }
									break;
							}
							switch (redemptionWorld)
							{
								case WorldElements.Earth:
									SaveGameManager.Instance.SaveGame.NumCollectedEarthMorph++;
									break;
								case WorldElements.Fire:
									SaveGameManager.Instance.SaveGame.NumCollectedFireMorph++;
									break;
								case WorldElements.Water:
									SaveGameManager.Instance.SaveGame.NumCollectedWaterMorph++;
									break;
								case WorldElements.Wind:
									SaveGameManager.Instance.SaveGame.NumCollectedAirMorph++;
									break;
								default:
									break;
							}
						}
					}
					break;
				}
				// Saves after the counters change, whichever branch ran.
				SaveGameManager.Instance.SaveGame.Save();
				break;
			case ResourceType.PREMIUM_GACHA:
				SaveGameManager.Instance.SaveGame.NumCollectedRareMorph += amountOrAdditionalLvl;
				SaveGameManager.Instance.SaveGame.Save();
				break;
			// One bundle unit grants one small XP darklet of each of the eight elements, so an
			// amount of 2 adds 16 darklets. Each is marked New, added to the inventory and counted
			// in the star counts with false as the second argument, and the inventory is saved
			// once after the loop.
			case ResourceType.SMALL_XP_DARKLET_BUNDLE:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 201 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 204 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 207 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 210 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 213 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 216 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 219 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 222 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			// Medium counterpart of SMALL_XP_DARKLET_BUNDLE: eight darklets, one per element, for
			// each unit, then one inventory save.
			case ResourceType.MED_XP_DARKLET_BUNDLE:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 202 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 205 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 208 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 211 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 214 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 217 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 220 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 223 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			// Large counterpart of SMALL_XP_DARKLET_BUNDLE: eight darklets, one per element, for
			// each unit, then one inventory save.
			case ResourceType.LARGE_XP_DARKLET_BUNDLE:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 203 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 206 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 209 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 212 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 215 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 218 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 221 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					unlockedDarklet = new DarkletInstance( 224 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			// Each per-element XP type grants amount darklets of one fixed type id, the same id
			// its GetResourceTexture path uses, and saves the inventory once after the loop.
			case ResourceType.SMALL_XP_DARKLET_AIR:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 201 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.MED_XP_DARKLET_AIR:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 202 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.LARGE_XP_DARKLET_AIR:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 203 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.SMALL_XP_DARKLET_LIGHTNING:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 204 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.MED_XP_DARKLET_LIGHTNING:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 205 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.LARGE_XP_DARKLET_LIGHTNING:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 206 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.SMALL_XP_DARKLET_FIRE:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 207 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.MED_XP_DARKLET_FIRE:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 208 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.LARGE_XP_DARKLET_FIRE:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 209 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.SMALL_XP_DARKLET_MAGMA:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 210 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.MED_XP_DARKLET_MAGMA:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 211 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.LARGE_XP_DARKLET_MAGMA:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 212 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.SMALL_XP_DARKLET_EARTH:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 213 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.MED_XP_DARKLET_EARTH:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 214 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.LARGE_XP_DARKLET_EARTH:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 215 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.SMALL_XP_DARKLET_MUD:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 216 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.MED_XP_DARKLET_MUD:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 217 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.LARGE_XP_DARKLET_MUD:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 218 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.SMALL_XP_DARKLET_WATER:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 219 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.MED_XP_DARKLET_WATER:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 220 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.LARGE_XP_DARKLET_WATER:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 221 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.SMALL_XP_DARKLET_ICE:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 222 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.MED_XP_DARKLET_ICE:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 223 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.LARGE_XP_DARKLET_ICE:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 224 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			// Rolls a concrete small type per unit. The int overload of Random.Range leaves out
			// its upper bound, hence the + 1 so SMALL_XP_DARKLET_ICE can be picked; the pick is
			// uniform over the enum values from SMALL_XP_DARKLET_AIR to SMALL_XP_DARKLET_ICE.
			case ResourceType.SMALL_XP_DARKLET_RANDOM:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					int nextXPDarkletType = UnityEngine.Random.Range( (int)ResourceType.SMALL_XP_DARKLET_AIR, (int)ResourceType.SMALL_XP_DARKLET_ICE + 1 );
					// The recursive call is non-bulk, so every rolled darklet saves the inventory
					// and the save game by itself, even inside a bulk List call.
					ProcessReward( new int[] { nextXPDarkletType, 1 } );
					// The rolled type is queued after its grant, so ResolveXPDarklet later hands
					// the types back in the order they were granted.
					SmallXPDarkletRedemption.Add( (ResourceType)nextXPDarkletType );
				}				
				break;
			case ResourceType.MED_XP_DARKLET_RANDOM:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					// Same roll over the medium range, MED_XP_DARKLET_AIR to MED_XP_DARKLET_ICE
					// inclusive, one non-bulk grant and one queue entry per unit.
					int nextXPDarkletType = UnityEngine.Random.Range( (int)ResourceType.MED_XP_DARKLET_AIR, (int)ResourceType.MED_XP_DARKLET_ICE + 1 );					
					ProcessReward( new int[] { nextXPDarkletType, 1 } );
					MediumXPDarkletRedemption.Add( (ResourceType)nextXPDarkletType );
				}
				break;
			case ResourceType.LARGE_XP_DARKLET_RANDOM:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					// Same roll over the large range, LARGE_XP_DARKLET_AIR to LARGE_XP_DARKLET_ICE
					// inclusive, one non-bulk grant and one queue entry per unit.
					int nextXPDarkletType = UnityEngine.Random.Range( (int)ResourceType.LARGE_XP_DARKLET_AIR, (int)ResourceType.LARGE_XP_DARKLET_ICE + 1 );
					ProcessReward( new int[] { nextXPDarkletType, 1 } );
					LargeXPDarkletRedemption.Add( (ResourceType)nextXPDarkletType );
				}
				break;
			case ResourceType.RANDOM_CORE_PART:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					// Picks one of Equipments 0 to 11 per unit, the int overload leaving out 12.
					// Draws are independent, so three units can all land on the same part.
					int nextCorePartType = UnityEngine.Random.Range( 0, 12 );
					EquipmentManager.Instance.Equipments[nextCorePartType].AddTokens( 1 );
				}
				EquipmentManager.Instance.SaveInventory();
				break;
			case ResourceType.PANDARKLET:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 67 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.LEVEL_10_PANDARKLET:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 67 );
					unlockedDarklet.New = true;
					// Level is set before AddDarklet and IncrementDarkletStarCount, so the darklet
					// enters both at level 10.
					unlockedDarklet.Level = 10;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.SHADED_HEART_DARKLET:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 3 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.UNICORN_DARKLET:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 74 );
					unlockedDarklet.New = true;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.DRAGON_DARKLET:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance dragon = new DarkletInstance( 77 );
					dragon.New = true;
					PlayerInventoryManager.Instance.AddDarklet( dragon );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( dragon, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.PHOENIX_DARKLET:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance phoenix = new DarkletInstance( 75 );
					phoenix.New = true;
					PlayerInventoryManager.Instance.AddDarklet( phoenix );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( phoenix, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.LEVEL_10_SHADED_HEART_DARKLET:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 3 );
					unlockedDarklet.New = true;
					// Level is set before AddDarklet and IncrementDarkletStarCount, so the darklet
					// enters both at level 10.
					unlockedDarklet.Level = 10;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			case ResourceType.LEVEL_3_PURE_AETHER_BODY_DARKLET:
				for (int i = 0; i < amountOrAdditionalLvl; i++)
				{
					DarkletInstance unlockedDarklet = new DarkletInstance( 54 );
					unlockedDarklet.New = true;
					// Level is set before AddDarklet and IncrementDarkletStarCount, so the darklet
					// enters both at level 3.
					unlockedDarklet.Level = 3;
					PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
					SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
				}
				PlayerInventoryManager.Instance.SaveInventory();
				break;
			// Each unit adds one token to each of Equipments 4 to 11, the eight element crit parts
			// in GetEquipInst's mapping; 2 units add 16 tokens.
			case ResourceType.ELEM_CORE_PART_BUNDLE:
				for (int i = 0; i < amountOrAdditionalLvl; ++i)
				{
					for (int j = 0; j < 12; ++j)
					{
                        if ( j == 4 || j == 8 ||
                            j == 5 || j == 9 ||
                            j == 6 || j == 10 ||
                            j == 7 || j == 11 )
                        {
                            EquipmentManager.Instance.Equipments[j].AddTokens( 1 );
                        }
                    }
				}
				EquipmentManager.Instance.SaveInventory();
				break;
			// Each unit adds one token to each of Equipments 0 to 3, the break charge, break
			// limit, heal and shield parts; 3 units add 12 tokens.
			case ResourceType.NON_ELEM_CORE_PART_BUNDLE:
				for (int i = 0; i < amountOrAdditionalLvl; ++i)
				{
					for (int j = 0; j < 12; ++j)
					{
                        if ( j == 0 || j == 1 ||
                            j == 3 || j == 2 )
                        {
                            EquipmentManager.Instance.Equipments[j].AddTokens( 1 );
                        }
                    }
				}
				EquipmentManager.Instance.SaveInventory();
				break;
			// Here the amount goes straight into AddTokens for Equipments 0, 1 and 3, the break
			// charge, break limit and shield parts, with heal at index 2 left out; the 10 in
			// DownloadRewards gives 30 tokens.
			case ResourceType.DOWNLOAD_REWARD_CORE_PART_BUNDLE:
				for (int j = 0; j < 12; ++j)
				{
                    if ( j == 0 || j == 1 ||
                        j == 3 )
                    {
                        EquipmentManager.Instance.Equipments[j].AddTokens( amountOrAdditionalLvl );
                    }
                }
				EquipmentManager.Instance.SaveInventory();
				break;
			// reward[1] is not read here: each SPECIFIED_DARKLET occurrence uses exactly the one
			// entry at the cursor and grants that entry's count of darklets at its level. Once the
			// cursor is past the end, nothing is granted and a warning is logged in debug builds.
			case ResourceType.SPECIFIED_DARKLET:
				if ( m_currSpecifiedDarkletRedemptionIndex < SpecifiedDarkletRedemption.Count )
				{
					int[] specifiedReward = SpecifiedDarkletRedemption[m_currSpecifiedDarkletRedemptionIndex];
					// specifiedReward[2] is the count; an entry with fewer than three values
					// throws IndexOutOfRangeException here.
					for ( int i = 0; i < specifiedReward[2]; ++i )
					{
						DarkletInstance unlockedDarklet = new DarkletInstance( specifiedReward[0] );
						unlockedDarklet.New = true;
						unlockedDarklet.Level = specifiedReward[1];
						PlayerInventoryManager.Instance.AddDarklet( unlockedDarklet );
						SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount( unlockedDarklet, false );
					}
					PlayerInventoryManager.Instance.SaveInventory();
					// The cursor moves on only after a grant, so the next SPECIFIED_DARKLET in the
					// same run reads the following entry.
					m_currSpecifiedDarkletRedemptionIndex += 1;
				}
				else
				{
					if ( UnityEngine.Debug.isDebugBuild ) { UnityEngine.Debug.LogWarning( "Invalid Darklet Stats Getting Processed" ); }
				}
				break;
		}

		// Bulk calls leave this save to the List overload, which saves once after its loop.
		if ( !isBulkProcess )
		{
			SaveGameManager.Instance.SaveGame.Save( true );
		}
	}
	/// <summary>
	/// Builds a stage's rewards as three-value entries {resource type, amount, third value}, with
	/// amounts growing with level through CeilToInt on float division. In each branch the third
	/// values add up to 100, such as 74 + 5 + 3 + 18 for a small stage; a boss stage whose element
	/// has no orb case gets only its pure aether entry, and an unmatched stage type returns an
	/// empty list. ProcessReward(int[]) drops arrays that are not two long, so these entries are
	/// not in its form.
	/// </summary>
	public static List<int[]> GetStoryStageReward(int level, StageTypes stageType, WorldElements elem)
	{
		List<int[]> reward = new List<int[]>();
		// Hard Coding Tutorial Reward
		if(elem == WorldElements.Tutorial)
		{
			// Tutorial stages ignore stageType: level 2 gives one small air XP darklet and any
			// other level 50 Elemateria, each with third value 100.
			if(level == 2)
			{
				reward.Add(new int[]{(int)ResourceType.SMALL_XP_DARKLET_AIR, 1, 100});
				return reward;
			}
			else
			{
				reward.Add(new int[]{(int)ResourceType.ELEMATARIA, 50, 100});
				return reward;
			}
		}

		switch (stageType)
		{
			case StageTypes.Small:
				// Elemateria rises by one every six levels: levels 1 to 6 give 13 and 7 to 12 give
				// 14, so level 12 gives 12 + ceil(12 / 6) = 14; level 0 leaves the base 12.
				reward.Add(new int[] { (int)ResourceType.ELEMATARIA, 12 + Mathf.CeilToInt(level / 6f), 74 } );
				// Pure Aether steps up once per 30 levels: levels 1 to 30 give 1 + 1 = 2 and
				// levels 31 to 60 give 3.
				reward.Add(new int[] { (int)ResourceType.PURE_AETHER, 1 + Mathf.CeilToInt(level / 30f), 5 } );
				reward.Add(new int[] { (int)ResourceType.COMMON_GACHA, 1, 3 } );
				switch (elem)
				{
					case WorldElements.Earth:
						reward.Add(new int[] { (int)ResourceType.SMALL_XP_DARKLET_EARTH, 1, 18 } );
						break;
					case WorldElements.Fire:
						reward.Add(new int[] { (int)ResourceType.SMALL_XP_DARKLET_FIRE, 1, 18 } );
						break;
					case WorldElements.Ice:
						reward.Add(new int[] { (int)ResourceType.SMALL_XP_DARKLET_ICE, 1, 18 } );
						break;
					case WorldElements.Lightning:
						reward.Add(new int[] { (int)ResourceType.SMALL_XP_DARKLET_LIGHTNING, 1, 18 } );
						break;
					case WorldElements.Magma:
						reward.Add(new int[] { (int)ResourceType.SMALL_XP_DARKLET_MAGMA, 1, 18 } );
						break;
					case WorldElements.Mud:
						reward.Add(new int[] { (int)ResourceType.SMALL_XP_DARKLET_MUD, 1, 18 } );
						break;
					case WorldElements.Water:
						reward.Add(new int[] { (int)ResourceType.SMALL_XP_DARKLET_WATER, 1, 18 } );
						break;
					case WorldElements.Wind:
						reward.Add(new int[] { (int)ResourceType.SMALL_XP_DARKLET_AIR, 1, 18 } );
						break;
					default:
						// Worlds without a case, such as Dark, get the RANDOM type, which
						// ProcessReward rolls to a concrete element when it grants it.
						reward.Add(new int[] { (int)ResourceType.SMALL_XP_DARKLET_RANDOM, 1, 18 } );
						break;
				}
				break;
			case StageTypes.Medium:
				// Level 12 gives 18 + ceil(12 / 6 * 2) = 22 Elemateria and 4 + ceil(12 / 30 * 2) =
				// 4 + ceil(0.8) = 5 Pure Aether.
				reward.Add(new int[] { (int)ResourceType.ELEMATARIA, 18 + Mathf.CeilToInt(level / 6f * 2f), 80 } );
				reward.Add(new int[] { (int)ResourceType.PURE_AETHER, 4 + Mathf.CeilToInt(level / 30f * 2f), 5 } );
				reward.Add(new int[] { (int)ResourceType.UNCOMMON_GACHA, 1, 3 } );
				switch (elem)
				{
					case WorldElements.Earth:
						reward.Add(new int[] { (int)ResourceType.MED_XP_DARKLET_EARTH, 1, 12 } );
						break;
					case WorldElements.Fire:
						reward.Add(new int[] { (int)ResourceType.MED_XP_DARKLET_FIRE, 1, 12 } );
						break;
					case WorldElements.Ice:
						reward.Add(new int[] { (int)ResourceType.MED_XP_DARKLET_ICE, 1, 12 } );
						break;
					case WorldElements.Lightning:
						reward.Add(new int[] { (int)ResourceType.MED_XP_DARKLET_LIGHTNING, 1, 12 } );
						break;
					case WorldElements.Magma:
						reward.Add(new int[] { (int)ResourceType.MED_XP_DARKLET_MAGMA, 1, 12 } );
						break;
					case WorldElements.Mud:
						reward.Add(new int[] { (int)ResourceType.MED_XP_DARKLET_MUD, 1, 12 } );
						break;
					case WorldElements.Water:
						reward.Add(new int[] { (int)ResourceType.MED_XP_DARKLET_WATER, 1, 12 } );
						break;
					case WorldElements.Wind:
						reward.Add(new int[] { (int)ResourceType.MED_XP_DARKLET_AIR, 1, 12 } );
						break;
					default:
						reward.Add(new int[] { (int)ResourceType.MED_XP_DARKLET_RANDOM, 1, 12 } );
						break;
				}
				break;
			case StageTypes.Elemental:
				// Level 12 gives 24 + ceil(12 / 6 * 3) = 30 Elemateria and 5 + ceil(1.2) = 7 Pure
				// Aether.
				reward.Add(new int[] { (int)ResourceType.ELEMATARIA, 24 + Mathf.CeilToInt(level / 6f * 3f), 83 } );
				reward.Add(new int[] { (int)ResourceType.PURE_AETHER, 5 + Mathf.CeilToInt(level / 30f * 3f), 5 } );
				reward.Add(new int[] { (int)ResourceType.PREMIUM_GACHA, 1, 3 } );
				switch (elem)
				{
					case WorldElements.Earth:
						reward.Add(new int[] { (int)ResourceType.LARGE_XP_DARKLET_EARTH, 1, 9 } );
						break;
					case WorldElements.Fire:
						reward.Add(new int[] { (int)ResourceType.LARGE_XP_DARKLET_FIRE, 1, 9 } );
						break;
					case WorldElements.Ice:
						reward.Add(new int[] { (int)ResourceType.LARGE_XP_DARKLET_ICE, 1, 9 } );
						break;
					case WorldElements.Lightning:
						reward.Add(new int[] { (int)ResourceType.LARGE_XP_DARKLET_LIGHTNING, 1, 9 } );
						break;
					case WorldElements.Magma:
						reward.Add(new int[] { (int)ResourceType.LARGE_XP_DARKLET_MAGMA, 1, 9 } );
						break;
					case WorldElements.Mud:
						reward.Add(new int[] { (int)ResourceType.LARGE_XP_DARKLET_MUD, 1, 9 } );
						break;
					case WorldElements.Water:
						reward.Add(new int[] { (int)ResourceType.LARGE_XP_DARKLET_WATER, 1, 9 } );
						break;
					case WorldElements.Wind:
						reward.Add(new int[] { (int)ResourceType.LARGE_XP_DARKLET_AIR, 1, 9 } );
						break;
					default:
						reward.Add(new int[] { (int)ResourceType.LARGE_XP_DARKLET_RANDOM, 1, 9 } );
						break;
				}
				break;
			case StageTypes.Boss:
				switch (elem)
				{
					case WorldElements.Earth:
						// Single-element boss worlds give 6 plus a quarter of the level rounded
						// up: level 10 gives 6 + ceil(2.5) = 9 orbs.
						reward.Add(new int[] { (int)ResourceType.EARTH_ORB, 6 + Mathf.CeilToInt(level / 4f), 95 } );
						break;
					case WorldElements.Fire:
						reward.Add(new int[] { (int)ResourceType.FIRE_ORB, 6 + Mathf.CeilToInt(level / 4f), 95 } );
						break;
					case WorldElements.Ice:
						// For the blended worlds CeilToInt wraps the whole sum and the level term
						// is halved: level 10 gives ceil(6 + 1.25) = 8, and ProcessReward grants
						// that amount to both elements of the pair.
						reward.Add(new int[] { (int)ResourceType.WATER_AND_AIR_ORB, Mathf.CeilToInt(6 + level / 4f / 2), 95 } );
						break;
					case WorldElements.Lightning:
						reward.Add(new int[] { (int)ResourceType.AIR_AND_FIRE_ORB, Mathf.CeilToInt(6 + level / 4f / 2), 95 } );
						break;
					case WorldElements.Magma:
						reward.Add(new int[] { (int)ResourceType.FIRE_AND_EARTH_ORB, Mathf.CeilToInt(6 + level / 4f / 2), 95 } );
						break;
					case WorldElements.Mud:
						reward.Add(new int[] { (int)ResourceType.EARTH_AND_WATER_ORB, Mathf.CeilToInt(6 + level / 4f / 2), 95 } );
						break;
					case WorldElements.Water:
						reward.Add(new int[] { (int)ResourceType.WATER_ORB, 6 + Mathf.CeilToInt(level / 4f), 95 } );
						break;
					case WorldElements.Wind:
						reward.Add(new int[] { (int)ResourceType.AIR_ORB, 6 + Mathf.CeilToInt(level / 4f), 95 } );
						break;
						case WorldElements.Dark:
						// Dark quarters the level term once more: level 10 gives ceil(6 + 0.625) =
						// 7, and an ORB_BUNDLE grants that amount to each of the four elements.
						reward.Add(new int[] { (int)ResourceType.ORB_BUNDLE, Mathf.CeilToInt(6 + level / 4f / 4), 95 } );
						break;
				}
				// Added to every boss stage after the orb entry: level 10 gives 12 + ceil(10 / 20
				// * 4) = 12 + 2 = 14 Pure Aether.
				reward.Add(new int[] { (int)ResourceType.PURE_AETHER, 12 + Mathf.CeilToInt(level / 20f * 4f), 5 } );
				break;
		}
		return reward;
	}

	/// <summary>
	/// Rebuilds BossRushRewards from BossRushRewardsList, storing each {type, amount} pair under
	/// its third value: {ORB_BUNDLE, 4, 3} becomes key 3 holding {ORB_BUNDLE, 4}. A new dictionary
	/// is made on every call, so calling again does not meet Dictionary.Add's duplicate key
	/// exception; two list entries sharing a key would throw it.
	/// </summary>
	public static void LoadBossRushRewards()
	{
		BossRushRewards = new Dictionary<int, int[]>();
		foreach (int[] stageReward in BossRushRewardsList)
		{
			BossRushRewards.Add(stageReward[2], new int[] { stageReward[0], stageReward[1] });
		}
	}
	/// <summary>
	/// Returns a new list holding the same entry arrays in random order, picking a random remaining
	/// index each round and removing it. The input is copied first and left unchanged, but the
	/// arrays themselves are shared, not cloned.
	/// </summary>
	private static List<int[]> RandomiseResourceList(List<int[]> list)
	{
		List<int[]> originalList = new List<int[]>(list);
		List<int[]> randomisedList = new List<int[]>();
		System.Random random = new System.Random();
		while (originalList.Count > 0)
		{
			// NextDouble returns a value in [0, 1), so the truncated index stays below Count.
			int randomIndex = (int)(random.NextDouble() * (originalList.Count));
			randomisedList.Add(originalList[randomIndex]);
			originalList.RemoveAt(randomIndex);
		}
		return randomisedList;
	}
	/// <summary>
	/// Builds a fresh 16-slot wheel: the 7 commons fill slots 1, 2, 4, 7, 8, 11 and 13, the 3
	/// uncommons and 2 rares are drawn in random order into slots 0, 3, 12, 14 and 15, and slots 5,
	/// 6, 9 and 10 get two-element arrays this method does not fill. Rare slots are recorded in
	/// LuckyWheelRareRewardIndices, and the wheel is stored through SaveLuckyWheelRewardList, with
	/// a second call for non-guest users.
	/// </summary>
	public static void GenerateLuckyWheelRewards()
	{
		System.Random random = new System.Random();
		// The rare index list is replaced before any draw, so indices from an earlier wheel never
		// carry over.
		SaveGameManager.Instance.SaveGame.LuckyWheelRareRewardIndices = new List<int>();
		LuckyWheelRewards = new int[LuckyWheelNumRewardSlots][];
		// These four slots are left as two-element arrays that neither loop below writes.
		LuckyWheelRewards[5] = new int[2];
		LuckyWheelRewards[6] = new int[2];
		LuckyWheelRewards[9] = new int[2];
		LuckyWheelRewards[10] = new int[2];
		// Create a list of rewards to use
		List<int[]> commonRewards = new List<int[]>(LuckyWheelCommonRewardsMasterList);
		// Removal works on these copied lists, but the arrays inside are the master lists' own,
		// which is why every entry is cloned before its type is rewritten.
		List<int[]> uncommonRewards = new List<int[]>(LuckyWheelUncommonRewardsMasterList);
		List<int[]> rareRewards = new List<int[]>(LuckyWheelRareRewardsMasterList);

		// Remove a random element from the list until there're only the set of the required elements
		while (commonRewards.Count > m_luckyWheelNumCommonRewards)
		{
			// Drops random commons until 7 remain: 3 of the 10 master entries go.
			commonRewards.RemoveAt((int)(random.NextDouble() * commonRewards.Count));
		}
		// Set the count for the remaining lists
		while (uncommonRewards.Count > m_luckyWheelNumUncommonRewards)
		{
			uncommonRewards.RemoveAt((int)(random.NextDouble() * uncommonRewards.Count));
		}
		// Keeps one rare draw, the count minus one, so that the PREMIUM_GACHA entry added next
		// brings the rares to two.
		while (rareRewards.Count > m_luckyWheelNumRareRewards - 1)
		{
			rareRewards.RemoveAt((int)(random.NextDouble() * rareRewards.Count));
		}
		// A new array on each call, so it is never shared with an earlier wheel.
		rareRewards.Add(new int[] { (int)ResourceType.PREMIUM_GACHA, 1 });

		// Randomise the remaining lists
		commonRewards = RandomiseResourceList( commonRewards );
		uncommonRewards = RandomiseResourceList( uncommonRewards );
		rareRewards = RandomiseResourceList( rareRewards );

		for ( int i = 0; i < commonRewards.Count; i++ )
		{
			// The chain of ifs maps common position i to a slot, skipping the slots kept for the
			// other rewards: i = 0 to 6 give 1, 2, 4, 7, 8, 11 and 13. Example i = 3: 3 becomes 4,
			// then 5, then 7, and 7 is under 9, so slot 7.
			int rewardIndex = i;
			if ( rewardIndex >= 0 )
			{
				rewardIndex++;
			}
			if ( rewardIndex >= 3 )
			{
				rewardIndex++;
			}
			if ( rewardIndex >= 5 )
			{
				rewardIndex += 2;
			}
			if ( rewardIndex >= 9 )
			{
				rewardIndex += 2;
			}
			if ( rewardIndex >= 12 )
			{
				rewardIndex ++;
			}
			if ( rewardIndex >= 14 )
			{
				rewardIndex++;
			}
			if ( rewardIndex >= 15 )
			{
				rewardIndex++;
			}

            // Cloned so that rewriting the type below leaves the master list's shared array
            // unchanged.
            int[] commonRewardInfo = (int[])commonRewards[i].Clone();
            if (commonRewardInfo[0] == (int)ResourceType.ORB_BUNDLE)
            {
                // If the daily orb list starts with AETHER, all four base elements are used
                // instead; otherwise one element is picked at random from the daily list. An
                // element without a case leaves the entry as ORB_BUNDLE. The list is read at index
                // 0, so it has to be non-empty.
                List<NetworkData.DailyElements> dailyOrbElements = AWSAppDataManager.Instance.GetDailyOrbs();
                if(dailyOrbElements[0] == NetworkData.DailyElements.AETHER)
                {
                    dailyOrbElements = new List<NetworkData.DailyElements>() { NetworkData.DailyElements.AIR, NetworkData.DailyElements.EARTH,
                    NetworkData.DailyElements.FIRE, NetworkData.DailyElements.WATER };
                }
                NetworkData.DailyElements elemOrb = dailyOrbElements[(int)(random.NextDouble() * dailyOrbElements.Count)];
                switch (elemOrb)
                {
                    case NetworkData.DailyElements.AIR:
                        commonRewardInfo[0] = (int)ResourceType.AIR_ORB;
                        break;
                    case NetworkData.DailyElements.EARTH:
                        commonRewardInfo[0] = (int)ResourceType.EARTH_ORB;
                        break;
                    case NetworkData.DailyElements.FIRE:
                        commonRewardInfo[0] = (int)ResourceType.FIRE_ORB;
                        break;
                    case NetworkData.DailyElements.WATER:
                        commonRewardInfo[0] = (int)ResourceType.WATER_ORB;
                        break;
                }
            }
            else if (commonRewardInfo[0] == (int)ResourceType.SMALL_XP_DARKLET_RANDOM)
            {
                // Same resolution for small XP darklets over the eight elements, ELECTRIC giving
                // the lightning type; an element without a case leaves SMALL_XP_DARKLET_RANDOM,
                // which ProcessReward rolls when granted.
                List<NetworkData.DailyElements> dailyXPDarkletElements = AWSAppDataManager.Instance.GetDailyXPDarklets();
                if (dailyXPDarkletElements[0] == NetworkData.DailyElements.AETHER)
                {
                    dailyXPDarkletElements = new List<NetworkData.DailyElements>() { NetworkData.DailyElements.AIR, NetworkData.DailyElements.EARTH,
                    NetworkData.DailyElements.FIRE, NetworkData.DailyElements.WATER, NetworkData.DailyElements.ELECTRIC, NetworkData.DailyElements.MAGMA,
                    NetworkData.DailyElements.MUD, NetworkData.DailyElements.ICE };
                }
                NetworkData.DailyElements elemXP = dailyXPDarkletElements[(int)(random.NextDouble() * dailyXPDarkletElements.Count)];
                switch (elemXP)
                {
                    case NetworkData.DailyElements.AIR:
                        commonRewardInfo[0] = (int)ResourceType.SMALL_XP_DARKLET_AIR;
                        break;
                    case NetworkData.DailyElements.EARTH:
                        commonRewardInfo[0] = (int)ResourceType.SMALL_XP_DARKLET_EARTH;
                        break;
                    case NetworkData.DailyElements.FIRE:
                        commonRewardInfo[0] = (int)ResourceType.SMALL_XP_DARKLET_FIRE;
                        break;
                    case NetworkData.DailyElements.WATER:
                        commonRewardInfo[0] = (int)ResourceType.SMALL_XP_DARKLET_WATER;
                        break;
                    case NetworkData.DailyElements.ELECTRIC:
                        commonRewardInfo[0] = (int)ResourceType.SMALL_XP_DARKLET_LIGHTNING;
                        break;
                    case NetworkData.DailyElements.MAGMA:
                        commonRewardInfo[0] = (int)ResourceType.SMALL_XP_DARKLET_MAGMA;
                        break;
                    case NetworkData.DailyElements.MUD:
                        commonRewardInfo[0] = (int)ResourceType.SMALL_XP_DARKLET_MUD;
                        break;
                    case NetworkData.DailyElements.ICE:
                        commonRewardInfo[0] = (int)ResourceType.SMALL_XP_DARKLET_ICE;
                        break;
                }
            }
            // Writes only the slot the mapping chose; the seven commons never touch slots 0, 3, 5,
            // 6, 9, 10, 12, 14 or 15.
            LuckyWheelRewards[rewardIndex] = commonRewardInfo;
		}
		// Five draws empty the three uncommons and two rares exactly: each draw picks an index
		// over both lists joined, uncommons first, and removes the chosen entry, so the two rares
		// land in random slots among 0, 3, 12, 14 and 15.
		for (int i = 0; i < 5; i++)
		{
            // Example: with 2 uncommons and 2 rares left, an id of 0 or 1 takes an uncommon and an
            // id of 3 takes rareRewards[3 - 2], the second rare.
            int id = (int)(random.NextDouble() * (uncommonRewards.Count + rareRewards.Count));
            int[] newReward;
            bool isRareReward = false;

            if (id < uncommonRewards.Count)
            {
                // Cloned as with the commons, since the copied lists still share the master
                // arrays.
                newReward = (int[])uncommonRewards[id].Clone();
                uncommonRewards.RemoveAt(id);
            }
            else
            {
                newReward = (int[])rareRewards[id - uncommonRewards.Count].Clone();
                rareRewards.RemoveAt(id - uncommonRewards.Count);
                isRareReward = true;
            }

            if (newReward[0] == (int)ResourceType.ORB_BUNDLE)
            {
                // Orb bundles resolve as for the commons: AETHER first means all four base
                // elements, an element without a case leaves ORB_BUNDLE.
                List<NetworkData.DailyElements> dailyOrbElements = AWSAppDataManager.Instance.GetDailyOrbs();
                if (dailyOrbElements[0] == NetworkData.DailyElements.AETHER)
                {
                    dailyOrbElements = new List<NetworkData.DailyElements>() { NetworkData.DailyElements.AIR, NetworkData.DailyElements.EARTH,
                    NetworkData.DailyElements.FIRE, NetworkData.DailyElements.WATER };
                }
                NetworkData.DailyElements elemOrb = dailyOrbElements[(int)(random.NextDouble() * dailyOrbElements.Count)];
                switch (elemOrb)
                {
                    case NetworkData.DailyElements.AIR:
                        newReward[0] = (int)ResourceType.AIR_ORB;
                        break;
                    case NetworkData.DailyElements.EARTH:
                        newReward[0] = (int)ResourceType.EARTH_ORB;
                        break;
                    case NetworkData.DailyElements.FIRE:
                        newReward[0] = (int)ResourceType.FIRE_ORB;
                        break;
                    case NetworkData.DailyElements.WATER:
                        newReward[0] = (int)ResourceType.WATER_ORB;
                        break;
                }
            }
            else if (newReward[0] == (int)ResourceType.MED_XP_DARKLET_RANDOM)
            {
                // Medium XP darklets resolve over the eight elements as the small ones do for
                // commons; an element without a case leaves MED_XP_DARKLET_RANDOM for
                // ProcessReward to roll.
                List<NetworkData.DailyElements> dailyXPDarkletElements = AWSAppDataManager.Instance.GetDailyXPDarklets();
                if (dailyXPDarkletElements[0] == NetworkData.DailyElements.AETHER)
                {
                    dailyXPDarkletElements = new List<NetworkData.DailyElements>() { NetworkData.DailyElements.AIR, NetworkData.DailyElements.EARTH,
                    NetworkData.DailyElements.FIRE, NetworkData.DailyElements.WATER, NetworkData.DailyElements.ELECTRIC, NetworkData.DailyElements.MAGMA,
                    NetworkData.DailyElements.MUD, NetworkData.DailyElements.ICE };
                }
                NetworkData.DailyElements elemXP = dailyXPDarkletElements[(int)(random.NextDouble() * dailyXPDarkletElements.Count)];
                switch (elemXP)
                {
                    case NetworkData.DailyElements.AIR:
                        newReward[0] = (int)ResourceType.MED_XP_DARKLET_AIR;
                        break;
                    case NetworkData.DailyElements.EARTH:
                        newReward[0] = (int)ResourceType.MED_XP_DARKLET_EARTH;
                        break;
                    case NetworkData.DailyElements.FIRE:
                        newReward[0] = (int)ResourceType.MED_XP_DARKLET_FIRE;
                        break;
                    case NetworkData.DailyElements.WATER:
                        newReward[0] = (int)ResourceType.MED_XP_DARKLET_WATER;
                        break;
                    case NetworkData.DailyElements.ELECTRIC:
                        newReward[0] = (int)ResourceType.MED_XP_DARKLET_LIGHTNING;
                        break;
                    case NetworkData.DailyElements.MAGMA:
                        newReward[0] = (int)ResourceType.MED_XP_DARKLET_MAGMA;
                        break;
                    case NetworkData.DailyElements.MUD:
                        newReward[0] = (int)ResourceType.MED_XP_DARKLET_MUD;
                        break;
                    case NetworkData.DailyElements.ICE:
                        newReward[0] = (int)ResourceType.MED_XP_DARKLET_ICE;
                        break;
                }
            }
            else if (newReward[0] == (int)ResourceType.LARGE_XP_DARKLET_RANDOM)
            {
                // Large XP darklets resolve the same way; an element without a case leaves
                // LARGE_XP_DARKLET_RANDOM for ProcessReward to roll.
                List<NetworkData.DailyElements> dailyXPDarkletElements = AWSAppDataManager.Instance.GetDailyXPDarklets();
                if (dailyXPDarkletElements[0] == NetworkData.DailyElements.AETHER)
                {
                    dailyXPDarkletElements = new List<NetworkData.DailyElements>() { NetworkData.DailyElements.AIR, NetworkData.DailyElements.EARTH,
                    NetworkData.DailyElements.FIRE, NetworkData.DailyElements.WATER, NetworkData.DailyElements.ELECTRIC, NetworkData.DailyElements.MAGMA,
                    NetworkData.DailyElements.MUD, NetworkData.DailyElements.ICE };
                }
                NetworkData.DailyElements elemXP = dailyXPDarkletElements[(int)(random.NextDouble() * dailyXPDarkletElements.Count)];
                switch (elemXP)
                {
                    case NetworkData.DailyElements.AIR:
                        newReward[0] = (int)ResourceType.LARGE_XP_DARKLET_AIR;
                        break;
                    case NetworkData.DailyElements.EARTH:
                        newReward[0] = (int)ResourceType.LARGE_XP_DARKLET_EARTH;
                        break;
                    case NetworkData.DailyElements.FIRE:
                        newReward[0] = (int)ResourceType.LARGE_XP_DARKLET_FIRE;
                        break;
                    case NetworkData.DailyElements.WATER:
                        newReward[0] = (int)ResourceType.LARGE_XP_DARKLET_WATER;
                        break;
                    case NetworkData.DailyElements.ELECTRIC:
                        newReward[0] = (int)ResourceType.LARGE_XP_DARKLET_LIGHTNING;
                        break;
                    case NetworkData.DailyElements.MAGMA:
                        newReward[0] = (int)ResourceType.LARGE_XP_DARKLET_MAGMA;
                        break;
                    case NetworkData.DailyElements.MUD:
                        newReward[0] = (int)ResourceType.LARGE_XP_DARKLET_MUD;
                        break;
                    case NetworkData.DailyElements.ICE:
                        newReward[0] = (int)ResourceType.LARGE_XP_DARKLET_ICE;
                        break;
                }
            }
            else if (newReward[0] == (int)ResourceType.CORE_PART_BUNDLE)
            {
                // AETHER first swaps in the four blended elements; the chosen element and a tier
                // of 0 to 2 then pick one of three parts, the same triples DailyDungeonRewards
                // gives at levels 3, 5, 7 and 9. Example: MAGMA with tier 1 becomes
                // MAGMA_CRIT_PART. Any other element leaves CORE_PART_BUNDLE, which ProcessReward
                // grants to every equipment.
                List<NetworkData.DailyElements> dailyEquipElements = AWSAppDataManager.Instance.GetDailyEquip();
                if (dailyEquipElements[0] == NetworkData.DailyElements.AETHER)
                {
                    dailyEquipElements = new List<NetworkData.DailyElements>() { NetworkData.DailyElements.ELECTRIC, NetworkData.DailyElements.MAGMA,
                    NetworkData.DailyElements.MUD, NetworkData.DailyElements.ICE };
                }
                NetworkData.DailyElements elemEquip = dailyEquipElements[(int)(random.NextDouble() * dailyEquipElements.Count)];
                // NextDouble below 1 keeps the tier within 0, 1 and 2, one for each part in an
                // element's triple.
                int tier = (int)(random.NextDouble() * 3);
                switch (elemEquip)
                {
                    case NetworkData.DailyElements.ELECTRIC:
                        switch (tier)
                        {
                            case 0:
                                newReward[0] = (int)ResourceType.BREAK_CHARGE_PART;
                                break;
                            case 1:
                                newReward[0] = (int)ResourceType.LIGHTNING_CRIT_PART;
                                break;
                            case 2:
                                newReward[0] = (int)ResourceType.AIR_CRIT_PART;
                                break;
                        }
                        break;
                    case NetworkData.DailyElements.MAGMA:
                        switch (tier)
                        {
                            case 0:
                                newReward[0] = (int)ResourceType.BREAK_LIMIT_PART;
                                break;
                            case 1:
                                newReward[0] = (int)ResourceType.MAGMA_CRIT_PART;
                                break;
                            case 2:
                                newReward[0] = (int)ResourceType.FIRE_CRIT_PART;
                                break;
                        }
                        break;
                    case NetworkData.DailyElements.MUD:
                        switch (tier)
                        {
                            case 0:
                                newReward[0] = (int)ResourceType.HEAL_PART;
                                break;
                            case 1:
                                newReward[0] = (int)ResourceType.MUD_CRIT_PART;
                                break;
                            case 2:
                                newReward[0] = (int)ResourceType.EARTH_CRIT_PART;
                                break;
                        }
                        break;
                    case NetworkData.DailyElements.ICE:
                        switch (tier)
                        {
                            case 0:
                                newReward[0] = (int)ResourceType.SHIELD_PART;
                                break;
                            case 1:
                                newReward[0] = (int)ResourceType.ICE_CRIT_PART;
                                break;
                            case 2:
                                newReward[0] = (int)ResourceType.WATER_CRIT_PART;
                                break;
                        }
                        break;
                }
            }

			// Draw order i maps to slots 0, 3, 12, 14 and 15, and a rare draw also records its
			// slot, so exactly two slots end up in LuckyWheelRareRewardIndices.
			switch (i)
			{
				case 0:
					LuckyWheelRewards[0] = newReward;
                    if (isRareReward)
                    {
                        SaveGameManager.Instance.SaveGame.LuckyWheelRareRewardIndices.Add(0);
                    }
					break;
				case 1:
					LuckyWheelRewards[3] = newReward;
					if (isRareReward)
					{
						SaveGameManager.Instance.SaveGame.LuckyWheelRareRewardIndices.Add( 3 );
					}
					break;
				case 2:
					LuckyWheelRewards[12] = newReward;
					if (isRareReward)
					{
						SaveGameManager.Instance.SaveGame.LuckyWheelRareRewardIndices.Add( 12 );
					}
					break;
				case 3:
					LuckyWheelRewards[14] = newReward;
					if (isRareReward)
					{
						SaveGameManager.Instance.SaveGame.LuckyWheelRareRewardIndices.Add( 14 );
					}
					break;
				case 4:
					LuckyWheelRewards[15] = newReward;
					if (isRareReward)
					{
						SaveGameManager.Instance.SaveGame.LuckyWheelRareRewardIndices.Add( 15 );
					}
					break;
			}
		}
		SaveGameManager.Instance.SaveGame.SaveLuckyWheelRewardList( false, true );
		if ( !UserDataManager.Instance.IsGuest() )
		{
			SaveGameManager.Instance.SaveGame.SaveLuckyWheelRewardList( true, true );
		}
	}
	#region CustomEnums
	/// <summary>
	/// AIR to WATER are 0 to 3, so they double as loop indices up to TOTALTYPES, 4, in
	/// ProcessReward's ORB_BUNDLE case; NONE at -1 lies outside that range and is what GetOrbType
	/// returns for any non-orb type.
	/// </summary>
	public enum ElementOrbs
	{
		NONE = -1,
		AIR = 0,
		FIRE,
		EARTH,
		WATER,
		TOTALTYPES
	}
	#endregion
}
