/*
 * Static player-side state and fixed progression tables that any caller reads and writes directly.
 * It holds the inventory screen mode and the gacha tutorial step, plus experience and sell lookup
 * tables. LevelUpExpReq and SacrificeExp both have four rows, but LevelUpExpReq has nine columns
 * per row and SacrificeExp has ten.
 */
using UnityEngine;
using System.Collections.Generic;

using static NetworkData;

public static class PlayerSettings {
	public enum GUIInventoryState {
		team,
		browsing_team_mass_select,
		browsing_team_single_swap,
		browsing_levelup_sacrifice,
		browsing_levelup_mass_sacrifice,
		browsing_evolve_sacrifice,
		sell,
		select_levelup,
		select_evolve,
	};
	// to enable for releases this value has to be set to GUIGachaTutorialState.Enabled
	public static GUIGachaTutorialState GachaTutorialState = GUIGachaTutorialState.Disabled;
	/// <summary>
	/// Until something assigns it, this holds the enum's default value, which is team, the first
	/// member.
	/// </summary>
	public static GUIInventoryState InventoryGUIState;
	//sets the amount of exp recieved when using Elements in the same World as the darklet
	public const float ElemXpMultiplier = 1.5f;
	public const int FreeDarkletID = 18;
	// server sets these values, not for client
	public static List<DarkletInstance> mPurchasedNewDarklets = new List<DarkletInstance>();
	public static List<bool> mPurchasedDarkletsReveal = new List<bool>();
	public static List<bool> mPurchasedDarkletsFirst = new List<bool>();

	/// <summary>
	/// Within each row the values rise left to right; row 3, column 0 is 61. Valid indices are
	/// [0..3, 0..8], and anything outside that throws IndexOutOfRangeException.
	/// </summary>
	public readonly static int[,] LevelUpExpReq = { 
		{ 6, 59, 203, 464, 866, 1427, 2163, 3090, 4222,},		// 0
		{ 15, 157, 540, 1238, 2309, 3804, 5767, 8241, 11262,},	// 1
		{ 34, 354, 1216, 2786, 5196, 8559, 12977, 18541, 25337,},	// 2
		{ 61, 629, 2161, 4953, 9237, 15216, 23070, 32962, 45044,},	// 3
	};
	
	/// <summary>
	/// Valid indices are [0..3, 0..9], so column 9 exists here but not in LevelUpExpReq.
	/// </summary>
	public readonly static int[,] SacrificeExp = { 
		{ 1, 5, 50, 200, 680, 1380, 2680, 5000, 7280, 10800,},		// 0
		{ 5, 10, 150, 680, 1800, 3800, 7800, 11800, 20800, 30000,},	// 1
		{ 18, 30, 350, 1380, 3800, 8800, 16800, 28000, 46800, 68000,},	// 2
		{ 30, 50, 600, 2500, 7000, 15800, 28800, 50000, 81000, 118000,},	// 3
	};
	
	public readonly static int[] XPDarkletSacExp = { 2500, 7500, 15000 };
	public readonly static int[] SellPriceBase = { 50, 100, 200, 350 };
	
	/// <summary>
	/// Only Disabled, Enabled and LevelUp have explicit values; each later member is one more than
	/// the one before, so LevelUp_pick is 3 and Leader_completed is 34. Inserting a member shifts
	/// every value after it.
	/// </summary>
	public enum GUIGachaTutorialState {
		Disabled = 0,
		Enabled = 1,
		LevelUp = 2, // selective text boxes appear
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
	};
}
