/*
 * Static state and tables shared by GUI code: the inventory screen mode, the gacha tutorial step,
 * lists of newly bought darklets, and integer tables for level-up experience, sacrifice experience
 * and sell prices.
 */
using System.Collections.Generic;

public static class GameSettings
{
	public static GUIInventoryState InventoryGUIState;
	public const float ElemXpMultiplier = 1.5f; //multiplier for leveling darklet of the same element
	public const int FreeDarkletID = 18;
	/// <summary>
	/// Starts at Disabled. Enum members are numbered in declaration order, so inserting one changes
	/// the integer value of every later member.
	/// </summary>
	public static GUIGachaTutorialState GachaTutorialState = GUIGachaTutorialState.Disabled;

	public enum GUIGachaTutorialState
	{
		Disabled,
		Enabled,
		LevelUp,
		LevelUp_pick,
		LevelUp_profile,
		LevelUp_screen,
		LevelUp_selecting,
		LevelUp_selected,
		LevelUp_confirming,
		LevelUp_completed,
		Morph,
		Morph_pick,
		Morph_receive,
		Morph_ToTeam,
		Team,
		Team_swapping,
		Team_select,
		Team_selecting,
		Team_selected,
		Team_completed,
		Evolve,
		Evolve_pick,
		Evolve_profile,
		Evolve_selecting,
		Evolve_selected,
		Evolve_ready,
		Evolve_completed,
		Equipment,
		Equipment_list,
		Equipment_completed,
		DOT,
		DOT_completed,
		Leader,
		Leader_select,
		Leader_completed
	}

	public enum GUIInventoryState
	{
		team,
		browsing_team_mass_select,
		browsing_team_single_swap,
		browsing_levelup_sacrifice,
		browsing_levelup_mass_sacrifice,
		browsing_evolve_sacrifice,
		sell,
		select_levelup,
		select_evolve
	}
	/// <summary>
	/// Static lists last for the whole session, and this class never clears them.
	/// </summary>
	public static List<DarkletInstance> mPurchasedNewDarklets = new List<DarkletInstance>();
	public static List<bool> mPurchasedDarkletsReveal = new List<bool>();
	public static List<bool> mPurchasedDarkletsFirst = new List<bool>();

	/// <summary>
	/// Four rows of nine values, rising along every row. A row above 3 or a column above 8 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static readonly int[,] LevelUpExpReq = { { 6, 59, 203, 464, 866, 1427, 2163, 3090, 4222 }, 
		{ 15, 157, 540, 1238, 2309, 3804, 5767, 8241, 11262 },
		{ 34, 354, 1216, 2786, 5196, 8559, 12977, 18541, 25337 },
		{ 61, 629, 2161, 4953, 9237, 15216, 23070, 32962, 45044 } };
	/// <summary>
	/// Four rows of ten values, one column more than LevelUpExpReq.
	/// </summary>
	public static readonly int[,] SacrificeExp = {
		{ 1, 5, 50, 200, 680, 1380, 2680, 5000, 7280, 10800 },
		{ 5, 10, 150, 680, 1800, 3800, 7800, 11800, 20800, 30000 },
		{ 18, 30, 350, 1380, 3800, 8800, 16800, 28000, 46800, 68000 },
		{ 30, 50, 600, 2500, 7000, 15800, 28800, 50000, 81000, 118000 }
	};
	public static readonly int[] XPDarkletSacExp = {2500, 7500, 15000};//rarity
	/// <summary>
	/// Four entries; index 4 or higher throws.
	/// </summary>
	public static readonly int[] SellPriceBase = { 50, 100, 200, 350 };
}
