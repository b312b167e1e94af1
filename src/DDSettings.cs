/*
 * Holds shared game constants (display scaling, camera speeds, Unity layer indices, energy costs,
 * rewards and resource names) plus a weekly reset countdown. Everything is const or static
 * readonly except the two binaries-directory strings, which this class leaves unassigned.
 * GetTimeToNextReset reads server time from AWSAppDataManager and finds the next Sunday midnight
 * through GetNextWeekDay.
 */
using UnityEngine;
using System;


//Static class to store all the comstant variables
public class DDSettings
{
    public const string DateTimeFormatString = "yyyy-MM-dd HH:mm:ss K";
    public const float IPHONE_X_SCALE = 0.9275f;
    public const float IPHONE_BORDER_WIDTH = 37.125f;
    public const string SOUND_LIBRARY_XML = "SoundLibrary";

	public const float INGAME_CAM_HEIGHT = -150f;
    public static string BINARIES_DIRECTORY;
    public static string BINARIES_DIRECTORY_ALT;
    public const float INGAME_LINE_DRAW_HEIGHT = 10f;

    public const float INGAME_Y_COLLISION_LEVEL = 5f;
	public const float INGAME_X_ZERO_OFFSET = 35f;
	public const float INGAME_DIALOGUE_ACTIVE_DELAY = 1f;
	public const float SCENE_TRANSIT_MUSIC_FADE_DURATION = 1f;
	public const float LAYER_NORMALISER_Z = 0.0005f;
	public const float LAYER_NORMALISER_X = 0.01f;
	public const string DEFAULT_GAME_PROFILE = "DarkDotPlayer";
	/// <summary>
	/// Declared static readonly rather than const because a Vector3 can't be a compile-time
	/// constant.
	/// </summary>
	public static readonly Vector3 POOL_POSITION = new Vector3(100,0,-500);
	public const float POOL_SPACING = -10f;
	public const float CAMERA_SCROLL_SPEED = 8f;
	public const float CAMERA_FAST_SCROLL_SPEED = 50f;
	public const float CAMERA_SHAKE_RANGE = 1f;
	public const float CAMERA_SHAKE_BOSS_DURATION = 5f;
	public const float CAMERA_SHAKE_CRYSTAL_DURATION = 3f;
	/// <summary>
	/// Unity layer indices must lie in 0 to 31.
	/// </summary>
	public const int LAYER_GAME_OBJECTS = 18;
	public const int LAYER_TERRAIN = 19;
	public const int LAYER_EDITOR_OBJECTS = 20;
	/// <summary>
	/// -1 has all 32 bits set, so as a mask it selects every layer.
	/// </summary>
	public const int CULLING_MASK = -1;
	public const int SCREEN_TO_WORLD_RATIO = 3;

	public const int CONTINUE_COST = 5;
	

	//Energy
	public const int MAX_ENERGY = 100;
	public const int MAX_VIP_ENERGY = 120;
    public const int NUM_CHANCES_TO_PURCHASE_ENERGY = 3;

    // new reward definition
    public const int ENERGY_COST_KING_BUNDLE = 1;

    public const int ENERGY_COST_LEVEL_NORMAL = 3;
    public const int ENERGY_COST_LEVEL_MEDIUM = 6;
    public const int ENERGY_COST_LEVEL_ELEMENTAL = 9;
    public const int ENERGY_COST_LEVEL_BOSS = 12;

    /// <summary>
    /// The auto costs match the manual ones but are separate constants, so changing one leaves the
    /// other as it is.
    /// </summary>
    public const int ENERGY_COST_LEVEL_NORMAL_AUTO = 3;
    public const int ENERGY_COST_LEVEL_MEDIUM_AUTO = 6;
    public const int ENERGY_COST_LEVEL_ELEMENTAL_AUTO = 9;
    public const int ENERGY_COST_LEVEL_BOSS_AUTO = 12;

    public const int ENERGY_COST_BOSSRUSH = 10;

    public const int ENERGY_COST_LOOTRUN_1 = 10;
    public const int ENERGY_COST_LOOTRUN_2 = 20;
    public const int ENERGY_COST_LOOTRUN_3 = 40;

    public const int ENERGY_ADS_REGEN_AMOUNT = 24;
    public const int ENERGY_ADS_MAX_REGEN_COUNT = 1;

    // Tutorial reward
    public const int POST_TUTORIAL_ELEMATERIA_AMOUNT = 40;
    public const int POST_TUTORIAL_PURE_AETHER_AMOUNT = 16;
    public const int POST_TUTORIAL_DARKLET_STAR_COUNT = 30;

	// Normal boss first clear reward
	public const int FIRST_CLEAR_ELEMATERIA_REWARD = 60;
	public const int FIRST_CLEAR_PURE_AETHER_REWARD = 8;

    // Normal boss crown clear reward
    public const int CROWN_CLEAR_ELEMATERIA_REWARD = 10;
    public const int CROWN_CLEAR_PURE_AETHER_REWARD = 3;

    // all crown clear reward
    public const int ALL_CROWN_CLEAR_ELEMATERIA_REWARD = 10;
    public const int ALL_CROWN_CLEAR_PURE_AETHER_REWARD = 3;

    /// <summary>
    /// Only its Hours, Minutes and Seconds are read, so a days part would be ignored; zero means
    /// midnight.
    /// </summary>
    public static readonly TimeSpan ServerResetTime = new TimeSpan(0, 0, 0);

	public const string POWERBOSS_AGENTS = "PBoss_Agents";
	public const string POWERBOSS_OBSTACLES = "PBoss_Obstacles";

	public const string PROLOGUE_AGENTS = "Prologue_Agents";
	public const string PROLOGUE_OBSTACLES = "Prologue_Obstacles";

    public const float ENERGY_REGEN_TIME = 5f;
    public const int ENERGY_PURCHASE_COST = 20;
    public const int ENERGY_PURCHASE_AMOUNT = 100;

	public const float ENERGY_GIFT_COOLDOWN_TIME = 24f;
	public const int ENERGY_GIFT_AMOUNT = 5;

    public const float DARKLET_MINIMUM_DAMAGE = 5f;
    public const System.DayOfWeek ServerResetDay = DayOfWeek.Sunday;
    public const string CONFIRMATION_BOX_CLOSE_ID = "Close";
    /// <summary>
    /// Moves date forward by 0 to 6 days to the given weekday and keeps its time of day; a date
    /// already on that day comes back unchanged.
    /// </summary>
    private static DateTime GetNextWeekDay(DateTime date, DayOfWeek day)
    {
        // Adding 7 keeps the left operand non-negative, because C# % keeps the sign of the
        // dividend. Example: Thursday (4) to Sunday (0) gives (0 - 4 + 7) % 7 = 3.
        int daysToAdd = ((int)day - (int)date.DayOfWeek + 7) % 7;
        return date.AddDays(daysToAdd);
    }
    public static TimeSpan GetTimeToNextReset()
    {
		// Starting one day later means a call made on a Sunday lands on the following Sunday, not
		// today. Example: Sunday 05:00 becomes Monday 05:00, and 6 days are added.
		DateTime datetoReset = GetNextWeekDay(Singleton<AWSAppDataManager>.Instance.ServerTime().AddDays(1), System.DayOfWeek.Sunday);
		// Replaces the time of day with the reset time. Example: from Wednesday 10:00 the target
		// is Sunday 00:00:00, and the method returns 3 days 14 hours.
		datetoReset = new DateTime(datetoReset.Year, datetoReset.Month, datetoReset.Day, ServerResetTime.Hours,ServerResetTime.Minutes, ServerResetTime.Seconds);
		// Server time is read again here, so the span is measured from the moment of this
		// subtraction.
		return datetoReset - Singleton<AWSAppDataManager>.Instance.ServerTime();
    }
}
