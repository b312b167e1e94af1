using System;
using UnityEngine;

/// <summary>
/// Static settings for levels/editors.
/// General gameplay related settings such as SFX, colors.
/// </summary>
public class Settings
{
	public static string BINARIES_DIRECTORY;
	public static string BINARIES_DIRECTORY_ALT;
	public static string ANDROID_INSTALLER_PACKAGE_NAME;
	/// <summary>
	/// Installer package names of the Google Play and Amazon app stores.
	/// </summary>
	public const string GOOGLE_INSTALLER_PACKAGE_NAME = "com.android.vending";
	public const string AMAZON_INSTALLER_PACKAGE_NAME = "com.amazon.venezia";
	/// <summary>
	/// The game's application identifier in the stores.
	/// </summary>
	public static string BUNDLE_ID
	{
		get { return Application.identifier; }
	}
	/// <summary>
	/// Sound Settings
	/// </summary>
	public const string SOUND_LIBRARY_XML = "SoundLibrary";

	/// <summary>
	/// WorldMap Values
	/// </summary>
	public static readonly Vector3 POOL_POSITION = new Vector3(100f, 0f, -500f);

	/// <summary>
	/// Midnight. GetTimeToNextReset uses it as the time of day of the weekly reset.
	/// </summary>
	public static readonly TimeSpan ServerResetTime = new TimeSpan(0, 0, 0); // 12am
	public const float INGAME_CAM_HEIGHT = -150f;
	public const float INGAME_LINE_DRAW_HEIGHT = 10f;
	public const float INGAME_Y_COLLISION_LEVEL = 5;
	public const float INGAME_X_ZERO_OFFSET = 35f;

	public const float INGAME_DIALOGUE_ACTIVE_DELAY = 1f;
	public const float SCENE_TRANSIT_MUSIC_FADE_DURATION = 1f;

	public const float LAYER_NORMALISER_Z = 0.0005f; //Z only

	/// <summary>
	/// Per-object offset that separates objects with the same rendering order.
	/// </summary>
	public const float LAYER_NORMALISER_X = 0.01f; //Offset - Set Layer normaliser more than 0.01f if there are objects with the same rendering order.

	/// <summary>
	/// Core Values, Frequently Referenced
	/// </summary>
	public const string DEFAULT_GAME_PROFILE = "DarkDotPlayer";

	public const float POOL_SPACING = -10f;

	public const float CAMERA_SCROLL_SPEED = 8f;

	/// <summary>
	/// Camera
	/// </summary>
	public const float CAMERA_FAST_SCROLL_SPEED = 50f;

	public const float CAMERA_SHAKE_RANGE = 1f;
	public const float CAMERA_SHAKE_BOSS_DURATION = 5f;
	public const float CAMERA_SHAKE_CRYSTAL_DURATION = 3f;

	//Layers
	public const int LAYER_GAME_OBJECTS = 18;
	public const int LAYER_TERRAIN = 19;
	public const int LAYER_EDITOR_OBJECTS = 20;

	/// <summary>
	/// -1 sets every bit, so the mask includes all layers.
	/// </summary>
	public const int CULLING_MASK = -1;

	public const int SCREEN_TO_WORLD_RATIO = 3;

	public const int CONTINUE_COST = 5;

	public const int MAX_ENERGY = 100;
	public const int MAX_VIP_ENERGY = 120;
	public const int NUM_CHANCES_TO_PURCHASE_ENERGY = 3;

	public const int ENERGY_COST_KING_BUNDLE = 1;
	public const int ENERGY_COST_LEVEL_NORMAL = 3;
	public const int ENERGY_COST_LEVEL_MEDIUM = 6;
	public const int ENERGY_COST_LEVEL_ELEMENTAL = 9;
	public const int ENERGY_COST_LEVEL_BOSS = 12;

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

	public const int POST_TUTORIAL_ELEMATERIA_AMOUNT = 40;
	public const int POST_TUTORIAL_PURE_AETHER_AMOUNT = 16;
	public const int POST_TUTORIAL_DARKLET_STAR_COUNT = 30;

	public const int FIRST_CLEAR_ELEMATERIA_REWARD = 60;
	public const int FIRST_CLEAR_PURE_AETHER_REWARD = 8;

	public const int CROWN_CLEAR_ELEMATERIA_REWARD = 10;
	public const int CROWN_CLEAR_PURE_AETHER_REWARD = 3;

	public const int ALL_CROWN_CLEAR_ELEMATERIA_REWARD = 10;
	public const int ALL_CROWN_CLEAR_PURE_AETHER_REWARD = 3;

	public const string POWERBOSS_AGENTS = "PBoss_Agents";
	public const string POWERBOSS_OBSTACLES = "PBoss_Obstacles";
	public const string PROLOGUE_AGENTS = "Prologue_Agents";
	public const string PROLOGUE_OBSTACLES = "Prologue_Obstacles";
	/// <summary>
	/// 1 point of energy every 5 secs.
	/// </summary>

	public const float ENERGY_REGEN_TIME = 5f;
	/// <summary>
	/// Costs 20 (currency) to buy 100 (energy).
	/// </summary>
	public const int ENERGY_PURCHASE_COST = 20;
	public const int ENERGY_PURCHASE_AMOUNT = 100;
	/// <summary>
	/// In hours, not seconds like ENERGY_REGEN_TIME.
	/// </summary>
	public const float ENERGY_GIFT_COOLDOWN_TIME = 24f;//In HOURS
	public const int ENERGY_GIFT_AMOUNT = 5;

	public const float DARKLET_MINIMUM_DAMAGE = 5f; // Applicable only to abilities > 0 damage

	public const string CONFIRMATION_BOX_CLOSE_ID = "Close";

	/// <summary>
	/// Together with ServerResetTime this gives a weekly reset at Sunday 00:00 server time.
	/// </summary>
	public const DayOfWeek ServerResetDay = DayOfWeek.Sunday;//Sunday, 0

	/// <summary>
	/// Global Platform Store Identifiers
	/// </summary>
	public const string ANDROID_AMAZON_MARKETPLACE_IDENTIFIER = "com.amazon.venezia";
	public const string ANDROID_GOOGLE_PLAY_STORE_IDENTIFIER = "com.android.vending";

	private static System.DateTime GetNextWeekDay(System.DateTime date, DayOfWeek day)
	{
		// The +7 keeps the value from going negative before the modulo. Example: from Friday (5)
		// to Sunday (0), (0-5+7)%7 = 2 days. On the same weekday the result is 0.
		int daysToAdd = ((int)day - (int)date.DayOfWeek + 7) % 7;
		return date.AddDays(daysToAdd);
	}

	/// <summary>
	/// Calculates the amount of time remaining till the next server reset (Sunday 12am)
	/// </summary>
	/// <returns>Timespan</returns>
	public static System.TimeSpan GetTimeToNextReset()
	{
		// Starting from tomorrow means a reset on today's weekday is pushed a full week ahead, so
		// the result is always between 1 and 7 days. At Sunday 00:00 exactly this gives 7 days,
		// not zero.
		var nextDayOfEvent = GetNextWeekDay(AWSAppDataManager.Instance.ServerTime().AddDays(1), ServerResetDay);
		// Keeps the date and sets the time to ServerResetTime, dropping the current time of day.
		nextDayOfEvent = new System.DateTime(nextDayOfEvent.Year, nextDayOfEvent.Month, nextDayOfEvent.Day, ServerResetTime.Hours, ServerResetTime.Minutes, ServerResetTime.Seconds);
		return nextDayOfEvent - AWSAppDataManager.Instance.ServerTime();
	}

	/// <summary>
	/// Always reports the app as downloaded from a supported store.
	/// </summary>
	public static bool IsDownloadedFromAndroidStore()
	{
		return true;
	}

	/// <summary>
	/// Gives an empty string for any darklet type without a share picture, so callers must handle
	/// empty.
	/// </summary>
	public static string GetSRankDarkletSharePicURL(DarkletInstance darklet)
	{
		switch (darklet.DarkletTypeID)
		{
			case 54://Pure Aether
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_PureAether.jpg";
			case 65://Sandstorm
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Sandstorm.jpg";
			case 66://Geyser
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Geyser.jpg";
			case 67://Panda
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Panda.jpg";
			case 68://Comet
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Comet.jpg";
			case 69://Meteor
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Meteor.jpg";
			case 70://Plasma
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Plasma.jpg";
			case 71://Watersprout
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Watersprout.jpg";
			case 72://Cryovolcano
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Cyrovolcano.jpg";
			case 73://Charged
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Charged.jpg";
			case 74://Unicorn
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Unicorn.jpg";
			case 75://Phoenix
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Phoenix.jpg";
			case 76:
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Cat.jpg";
			case 77:
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/rare-gacha/Raregacha_Dragon.jpg";
			default:
				return string.Empty;
		}
	}
}
