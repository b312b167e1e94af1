/*
 * Gives every game object kind a fixed integer code grouped by hundreds: 100s for player agents,
 * 200s for obstacles, 300s for collectibles, 400s for switches, 500s for projectiles, 600s for
 * props, 700s for bosses and crystals, and a mixed 1000s block. GameObjectTypeMarker takes its
 * range bounds from these members, so changing a value here moves those bounds as well. Each
 * member sets its number explicitly, so reordering lines keeps every value. A new member written
 * without a number takes the previous value plus one and may collide; one added after
 * OBSTACLE_BUSH would get 202, the same as OBSTACLE_TREE.
 */
using UnityEngine;

public enum GameObjectType
{
	/// <summary>
	/// NULL is 0, which is also default(GameObjectType), so an unassigned field of this type reads
	/// as NULL.
	/// </summary>
	NULL                                = 0,

	/* Agent Player Constants Start */
	AGENT                               = 100,

	/// <summary>
	/// Player kinds 101 to 107 form the span that GameObjectTypeMarker names AGENT_PLAYER_START to
	/// AGENT_PLAYER_END.
	/// </summary>
	AGENT_PLAYER_WIND                   = 101,
	AGENT_PLAYER_FIRE                   = 102,
	AGENT_PLAYER_WATER                  = 103,
	AGENT_PLAYER_EARTH                  = 104,
	AGENT_PLAYER_LIGHTNING              = 105,
	AGENT_PLAYER_ICE                    = 106,
	AGENT_PLAYER_DEAD                   = 107,
	/// <summary>
	/// The two dark burst values, 108 and 109, lie above AGENT_PLAYER_END (107) and so fall outside
	/// that span; 1066 adds a further dark burst kind in the 1000 block.
	/// </summary>
	AGENT_PLAYER_DARK_BURST_FRONT       = 108,
	AGENT_PLAYER_DARK_BURST_BACK        = 109,
	/* Agent Player Constants End */


	/* Obstacle Constants Start */
	OBSTACLE_BUSH                       = 201,
	/// <summary>
	/// Obstacles run from 201 to 233 without gaps, while OBSTACLE_START and OBSTACLE_END in
	/// GameObjectTypeMarker cover 201 to 232.
	/// </summary>
	OBSTACLE_TREE                       = 202,
	OBSTACLE_ROCK                       = 203,
	OBSTACLE_TORNADO                    = 204,
	OBSTACLE_WIND_HURRICANE             = 205,
	OBSTACLE_CRYSTAL_UNUSED             = 206,
	OBSTACLE_DESTRUCTIBLE_MUCK          = 207,
	OBSTACLE_DESTRUCTIBLE_MAGMA         = 208,
	OBSTACLE_DESTRUCTIBLE_WINDENEMY     = 209,
	OBSTACLE_DESTRUCTIBLE_WINDENEMY2    = 210,
	OBSTACLE_DESTRUCTIBLE_FLAMES        = 211,
	OBSTACLE_DESTRUCTIBLE_EARTHBOSS     = 212,
	OBSTACLE_EARTHBOSS_SHADOW           = 213,
	OBSTACLE_EARTHBOSS_INVERSESHADOW    = 214,
    OBSTACLE_ICESHARD                   = 215,
    OBSTACLE_ICICLE_1                   = 216,
    OBSTACLE_ICICLE_2                   = 217,
    OBSTACLE_ICICLE_3                   = 218,
	OBSTACLE_HOLE                       = 219,
	OBSTACLE_HOLE_WATER                 = 220,
	OBSTACLE_MAGMA_GEYSER               = 221,
	OBSTACLE_STEAM_GEYSER               = 222,
	OBSTACLE_MAGMA_GEYSER_ALT           = 223,
	OBSTACLE_STEAM_GEYSER_ALT           = 224,
	OBSTACLE_MUDBOSS                    = 225,
	OBSTACLE_DARKBOSS_SHROUD            = 226,
	OBSTACLE_MUD_FREEZING               = 227,
	OBSTACLE_FIRE_HURRICANE             = 228,
	OBSTACLE_COVERED_PIT                = 229,
	OBSTACLE_MAGMA_GEYSER_BURST         = 230,
	OBSTACLE_STEAM_GEYSER_BURST         = 231,
	OBSTACLE_CRYSTAL_BASE               = 232,
	/// <summary>
	/// OBSTACLE_GROUND_CRACK, at 233, is one past OBSTACLE_END (232) and so lies outside the
	/// marker's obstacle span.
	/// </summary>
	OBSTACLE_GROUND_CRACK               = 233,
	/* Obstacle Constants End */

	/* Collectible Constants Start */
	COLLECTIBLE_SOUL                    = 301,
	/// <summary>
	/// Collectibles span 301 to 305, matching COLLECTIBLE_START and COLLECTIBLE_END; by number, the
	/// three gold sizes run MED, LARGE, SMALL.
	/// </summary>
	COLLECTIBLE_ORB                     = 302,
	COLLECTIBLE_GOLD_MED                = 303,
	COLLECTIBLE_GOLD_LARGE              = 304,
	COLLECTIBLE_GOLD_SMALL              = 305,
	/* Collectible Constants End */

	/* Switch Constants Start */
	SWITCH_PROXIMITY_POWER              = 401,
	/// <summary>
	/// The switch span runs 401 to 405 and ends at CHARGER_LINEMESH; the revive and shield switch
	/// kinds at 1068 to 1071 lie outside it.
	/// </summary>
	SWITCH_CHARGER_POWER                = 402,
	SWITCH_DESTROYED                    = 403,
	SWITCH_LOADER						= 404,
	CHARGER_LINEMESH                    = 405,
	/* Switch Constants End */


	/* Projectile Constants Start */
	PROJECTILE                          = 500,
	/// <summary>
	/// PROJECTILE (500) is below PROJECTILE_START (501), so the base value is not part of the
	/// marker's projectile span.
	/// </summary>
	PROJECTILE_ENEMY_FIRE               = 501,
	PROJECTILE_ENEMY_WATER              = 502,
	PROJECTILE_ENEMY_EARTH              = 503,
	PROJECTILE_ENEMY_LIGHTNING          = 504,
	PROJECTILE_ENEMY_ICE                = 505,
	/// <summary>
	/// Numbers 506 to 509 are skipped; casting one of them to GameObjectType gives an unnamed
	/// value, not an error.
	/// </summary>
	PROJECTILE_ENEMY_LIGHTNING_BEAM_HEAD= 510,
	PROJECTILE_ENEMY_LIGHTNING_BEAM     = 511,
	PROJECTILE_ENEMY_WATER_HOPPING      = 512,
	PROJECTILE_ENEMY_FREEZING           = 513,
	PROJECTILE_ENEMY_WATER_EXPLODE      = 514,
	PROJECTILE_ENEMY_MUD_SPAWNER        = 515,
	PROJECTILE_ENEMY_EARTH_TREMOR       = 516,
	PROJECTILE_ENEMY_MAGMA_SPAWNER      = 517,
	PROJECTILE_ENEMY_ORB_AIR            = 518,
	PROJECTILE_ENEMY_ORB_EARTH          = 519,
	PROJECTILE_ENEMY_ORB_FIRE           = 520,
	PROJECTILE_ENEMY_ORB_WATER          = 521,
	/// <summary>
	/// Values from 522 onward sit above PROJECTILE_END (521), so the boss, dark and later enemy
	/// projectiles fall outside the marker's projectile span.
	/// </summary>
	PROJECTILE_ENEMY_WIND_BOSS          = 522,
	PROJECTILE_ENEMY_FIRE_EXPLODE       = 523,
	PROJECTILE_ENEMY_MUD_FREEZER        = 524,
	PROJECTILE_ENEMY_MAGMA              = 525,
    PROJECTILE_ENEMY_ICE_BOSS           = 526,
    PROJECTILE_ENEMY_ICE_BOSSEXPLODE    = 527,
    PROJECTILE_ENEMY_FIRE_BOSS          = 528,
	PROJECTILE_ENEMY_MUD_BOSS			= 529,
	PROJECTILE_ENEMY_DARK_BOSS			= 530,
	PROJECTILE_ENEMY_DARK				= 531,
	PROJECTILE_ENEMY_LIGHTNING_BOSS		= 532,
	/* Projectile Constants End */


	/* Prop Constants Start */
	PROP_MULTIPLIER_TEXT                = 601,
	/* Prop Constants End */


	/* Boss Constants Start(don't even count this class!)*/
	AGENT_ENEMY_WIND_BOSS_PART                  = 701,
	/// <summary>
	/// The 700 block runs from 701 to 743 without gaps and is the marker's BOSS span; the crystals
	/// from 735 to 743 also form the nested CRYSTAL span.
	/// </summary>
	AGENT_ENEMY_WIND_BOSS                       = 702,
	/// <summary>
	/// AGENT_ENEMY_CRYSTAL and AGENT_ENEMY_CRYSTAL_DARK, 703 and 704, sit inside the BOSS span but
	/// below CRYSTAL_START (735).
	/// </summary>
	AGENT_ENEMY_CRYSTAL                         = 703,
	AGENT_ENEMY_CRYSTAL_DARK                    = 704,
	AGENT_ENEMY_WIND_BOSS_PHASE1                = 705,
	AGENT_ENEMY_WIND_BOSS_PHASE2                = 706,
	AGENT_ENEMY_ICE_BOSS                        = 707,
	AGENT_ENEMY_ICE_BOSS_PHASE1                 = 708,
	AGENT_ENEMY_ICE_BOSS_PHASE2                 = 709,
	AGENT_ENEMY_WATER_BOSS                      = 710,
	AGENT_ENEMY_WATER_BOSS_PHASE1               = 711,
	AGENT_ENEMY_WATER_BOSS_PHASE2               = 712,
	AGENT_ENEMY_MUD_BOSS                        = 713,
	AGENT_ENEMY_MUD_BOSS_PHASE1                 = 714,
	AGENT_ENEMY_MUD_BOSS_PHASE2                 = 715,
	AGENT_ENEMY_EARTH_BOSS                      = 716,
	AGENT_ENEMY_EARTH_BOSS_PHASE1               = 717,
	AGENT_ENEMY_EARTH_BOSS_PHASE2               = 718,
	AGENT_ENEMY_MAGMA_BOSS                      = 719,
	AGENT_ENEMY_MAGMA_BOSS_PHASE1               = 720,
	AGENT_ENEMY_MAGMA_BOSS_PHASE2               = 721,
	AGENT_ENEMY_FIRE_BOSS                       = 722,
	AGENT_ENEMY_FIRE_BOSS_PHASE1                = 723,
	AGENT_ENEMY_FIRE_BOSS_PHASE2                = 724,
	AGENT_ENEMY_LIGHTNING_BOSS					= 725,
	AGENT_ENEMY_LIGHTNING_BOSS_PHASE1			= 726,
	AGENT_ENEMY_LIGHTNING_BOSS_PHASE2			= 727,
	AGENT_ENEMY_LIGHTNING_BOSS_PART				= 728,
	AGENT_ENEMY_MUD_BOSS_LEFT                   = 729,
	AGENT_ENEMY_MUD_BOSS_RIGHT					= 730,
	AGENT_ENEMY_DARK_BOSS						= 731,
	AGENT_ENEMY_DARK_BOSS_PHASE1				= 732,
	AGENT_ENEMY_DARK_BOSS_PHASE2				= 733,
	AGENT_ENEMY_WATER_BOSS_EXPLODE				= 734,
	AGENT_ENEMY_CRYSTAL_MED						= 735,
	AGENT_ENEMY_CRYSTAL_AIR						= 736,
	AGENT_ENEMY_CRYSTAL_FIRE					= 737,
	AGENT_ENEMY_CRYSTAL_EARTH					= 738,
	AGENT_ENEMY_CRYSTAL_WATER					= 739,
	AGENT_ENEMY_CRYSTAL_MUD						= 740,
	AGENT_ENEMY_CRYSTAL_MAGMA					= 741,
	AGENT_ENEMY_CRYSTAL_ZAP                     = 742,
	AGENT_ENEMY_CRYSTAL_ICE                     = 743,

	/* Boss Constants End */


	/* AI Agent Constants Start */
	//AI Wind
	PROJECTILE_ENEMY_WIND               = 1001,
	/// <summary>
	/// The 1000 block mixes player and enemy projectiles, player states, enemy agents, obstacles
	/// and switches, numbered from 1001 to 1071 without gaps.
	/// </summary>
	PROJECTILE_ENEMY_WIND_BIG           = 1002,
	/// <summary>
	/// Every player projectile lies in this block, outside the 501 to 521 projectile span.
	/// </summary>
	PROJECTILE_PLAYER_DARK              = 1003,	
	PROJECTILE_PLAYER_DARK_BREAK        = 1004,
	PROJECTILE_PLAYER_WIND              = 1005,
	PROJECTILE_PLAYER_FIRE              = 1006,
	AGENT_ENEMY_EXPLODE                 = 1007,
	PROJECTILE_ENEMY_LIGHTNING_BEAM_BODY= 1008,
	/// <summary>
	/// AGENT_PLAYER_DYING and AGENT_PLAYER_REVIVING, 1009 and 1010, are outside the 101 to 107
	/// player span.
	/// </summary>
	AGENT_PLAYER_DYING                  = 1009,
	AGENT_PLAYER_REVIVING               = 1010,
	/// <summary>
	/// Enemy agents 1011 to 1042 form the marker's AGENT_ENEMY span, which excludes
	/// AGENT_ENEMY_EXPLODE (1007) just before it.
	/// </summary>
	AGENT_ENEMY_WIND_SOUL               = 1011,
	AGENT_ENEMY_WIND_TYPE1              = 1012,
	AGENT_ENEMY_WIND_TYPE1B             = 1013,
	AGENT_ENEMY_WIND_TYPE2              = 1014,
	AGENT_ENEMY_WIND_TYPE2B             = 1015,
	AGENT_ENEMY_WIND_TYPE3              = 1016,
	AGENT_ENEMY_LIGHTNING_TYPE1         = 1017,
	AGENT_ENEMY_LIGHTNING_TYPE2         = 1018,
	AGENT_ENEMY_LIGHTNING_TYPE3         = 1019,
	AGENT_ENEMY_WATER_TYPE1             = 1020,
	AGENT_ENEMY_WATER_TYPE2             = 1021,
	AGENT_ENEMY_WATER_TYPE3             = 1022,
	AGENT_ENEMY_ICE_TYPE1               = 1023,
	AGENT_ENEMY_ICE_TYPE2               = 1024,
	AGENT_ENEMY_ICE_TYPE3               = 1025,
	/// <summary>
	/// AGENT_ENEMY_MUD_TYPE3 is 1027 and AGENT_ENEMY_MUD_TYPE2 is 1028, so for mud the numeric
	/// order differs from the suffix order.
	/// </summary>
	AGENT_ENEMY_MUD_TYPE1               = 1026,
	AGENT_ENEMY_MUD_TYPE3               = 1027,
	AGENT_ENEMY_MUD_TYPE2               = 1028,
	AGENT_ENEMY_EARTH_TYPE1             = 1029,
	AGENT_ENEMY_EARTH_TYPE2             = 1030,
	AGENT_ENEMY_EARTH_TYPE3             = 1031,
	AGENT_ENEMY_FIRE_TYPE1              = 1032,
	AGENT_ENEMY_FIRE_TYPE2              = 1033,
	AGENT_ENEMY_FIRE_TYPE3              = 1034,
	AGENT_ENEMY_MAGMA_TYPE1             = 1035,
	AGENT_ENEMY_MAGMA_TYPE2             = 1036,
	AGENT_ENEMY_MAGMA_TYPE3             = 1037,
	AGENT_ENEMY_DARK_TYPE1              = 1038,
	AGENT_ENEMY_DARK_TYPE2              = 1039,
	AGENT_ENEMY_DARK_TYPE3              = 1040,
	/// <summary>
	/// The two AGENT_ENEMY_PLAYER values close the enemy span at 1042; everything from 1043 on is
	/// outside it.
	/// </summary>
	AGENT_ENEMY_PLAYER                  = 1041,
	AGENT_ENEMY_PLAYER2                 = 1042,
	PROJECTILE_PLAYER_WATER             = 1043,
	PROJECTILE_PLAYER_WATERBURST        = 1044,
	PROJECTILE_PLAYER_EARTH             = 1045,
	PROJECTILE_PLAYER_LIGHTNING         = 1046,
	PROJECTILE_PLAYER_ICE               = 1047,
	PROJECTILE_PLAYER_WATERTARGET       = 1048,
	PROJECTILE_PLAYER_ICE_SHATTER       = 1049,
	PROJECTILE_PLAYER_MAGMA             = 1050,
	PROJECTILE_PLAYER_MUD               = 1051,
	PROJECTILE_PLAYER_LIGHTNING_BREAK   = 1052,
	PROJECTILE_PLAYER_WIND_BREAK        = 1053,
	PROJECTILE_PLAYER_FIRE_BREAK        = 1054,
	PROJECTILE_PLAYER_MAGMA_BREAK       = 1055,
	PROJECTILE_PLAYER_MUD_BREAK         = 1056,
	PROJECTILE_PLAYER_WATER_BREAK       = 1057,
	PROJECTILE_PLAYER_WATERBURST_BREAK  = 1058,
	PROJECTILE_PLAYER_EARTH_BREAK       = 1059,
	PROJECTILE_PLAYER_LIGHTNING_AURA    = 1060,
	AGENT_PLAYER_WATER_BREAK_DARKLET    = 1061,
    AGENT_ICEBOSS_EXPLODE               = 1062,
    PROJECTILE_BOSSRUSH_DASH            = 1063,
    BOSSRUSH_DASH_MOTION_LINES          = 1064,
	/// <summary>
	/// OBSTACLE_ENEMY_CRYSTAL_LARGE (1065) and OBSTACLE_MAGMA_GEYSER_HOMING (1067) are obstacles
	/// that lie outside the 201 to 232 obstacle span.
	/// </summary>
	OBSTACLE_ENEMY_CRYSTAL_LARGE		= 1065,
	AGENT_PLAYER_DARK_BURST_BACK_MAGMA  = 1066,
    OBSTACLE_MAGMA_GEYSER_HOMING        = 1067,
    /// <summary>
    /// The revive and shield switches, 1068 to 1071, end the enum, so a member added after them
    /// without a number becomes 1072.
    /// </summary>
    SWITCH_PROXIMITY_REVIVE             = 1068,
    SWITCH_CHARGER_REVIVE               = 1069,
    SWITCH_PROXIMITY_SHIELD             = 1070,
    SWITCH_CHARGER_SHIELD               = 1071,
/* AI Agent Constants End */
}
