/*
 * Numbers sound identifiers in three blocks: music from zero, sound effects from 100 for the
 * interface and 200 for gameplay, and voices from 300. Each block is bracketed by START and END
 * members, so a block's real sounds lie strictly between them, and the blocks keep their ranges
 * apart only while each stays under a hundred members.
 */
using UnityEngine;

public enum SoundNames
{
	//////////////////////////////////////////////////////////////////////////
	// MUSICS , id's start from 0
	//////////////////////////////////////////////////////////////////////////
	BGM_START,	
	/// <summary>
	/// BGM_START takes the implicit zero, so this is 1 and BGM_CRYSTAL is 13.
	/// </summary>
	BGM_MENU,
	BGM_MAP,
	BGM_WIND,
	BGM_EARTH,
	BGM_FIRE,
    BGM_ICE,
	BGM_LIGHTNING,
	BGM_MAGMA,
	BGM_MUD,
	BGM_WATER,
	BGM_DARK,
	BGM_BOSS,
	BGM_CRYSTAL,
	
	/// <summary>
	/// Value 14, one past BGM_CRYSTAL, so music ids run from 1 to 13.
	/// </summary>
	BGM_END,

	//////////////////////////////////////////////////////////////////////////
	// SFX , id's start from 100
	//////////////////////////////////////////////////////////////////////////
	SFX_UI_START = 100,
	/// <summary>
	/// Follows the explicit 100, so this is 101, and the last, SFX_UI_SELECT, is 120.
	/// </summary>
	SFX_UI_BUTTON_DOWN,
	SFX_UI_BUTTON_ENTER_STAGE,
	SFX_UI_BUTTON_SELECT_STAGE,
	SFX_UI_BUTTON_RETRY_YES,
	SFX_UI_BUTTON_RETRY_NO,
	SFX_UI_PEN_BUTTON,
	SFX_UI_DARKNESS_BAR_EMPTY,
	SFX_UI_VICTORY,
	SFX_UI_DEFEAT,
    SFX_UI_CROWN_APPEAR,
    SFX_UI_DRAW_TRACE,
    SFX_UI_EVOLVE,
    SFX_UI_GACHA,
    SFX_UI_LEVEL_UP,
    SFX_UI_LOCKED,
    SFX_UI_PURCHASE,
    SFX_UI_SCOREBOARD,
    SFX_UI_SUMMON,
    SFX_UI_NEW,
    SFX_UI_SELECT,

    /// <summary>
    /// Value 121, leaving room below the gameplay block at 200.
    /// </summary>
    SFX_UI_END,

	SFX_GAME_START = 200,
	/// <summary>
	/// Value 201; counting on, SFX_GAME_SHOT_WATER is 251 and SFX_GAME_END is 252, below the voice
	/// block at 300.
	/// </summary>
	SFX_GAME_DOT_FIRE_WIND,			//	DOT
	SFX_GAME_DOT_DEATH,
	SFX_GAME_DOT_GET_ORB,
	SFX_GAME_DOT_DARK_BURST,
	SFX_GAME_DOT_DARK_CHARGE_ACTIVATE,
	SFX_GAME_DOT_DARK_CHARGE_COMPLETE,
	
	SFX_GAME_ORB_DROP,				//	MISC
	SFX_GAME_BOSS_APPEAR,
	SFX_GAME_LASER_CHARGING,
	SFX_GAME_LASER_FIRING,
	SFX_GAME_LASER_HOLDING,
	
	SFX_GAME_OBJECT_HIT,			//	ENEMY PROJECTILES
	SFX_GAME_BOSS_HIT,
	SFX_GAME_ENEMY_HIT,
	SFX_GAME_ENEMY_DESTROYED_TYPE1,
	SFX_GAME_ENEMY_DESTROYED_TYPE2,
	SFX_GAME_ENEMY_DESTROYED_TYPE3,
	SFX_GAME_ENEMY_DESTROYED_BOSS,
	SFX_GAME_CRYSTAL_HIT,
	SFX_GAME_CRYSTAL_DESTROYED,
	SFX_GAME_OBJECT_INVUL_HIT,

	SFX_GAME_ENEMY_PROJECTILE_TYPE1,
	SFX_GAME_ENEMY_PROJECTILE_TYPE2,

	SFX_GAME_BOSS_TRANSFORM,

	SFX_GAME_BREAK_EARTH,
	SFX_GAME_BREAK_ELECTRIC,
	SFX_GAME_BREAK_FREEZE,
	SFX_GAME_BREAK_WIND,
	SFX_GAME_CYCLONE,
	SFX_GAME_GEYSER,
	
	SFX_GAME_BOSS_DARK_GATHER,		//	BOSS ELEMENTAL ATTACKS
	SFX_GAME_BOSS_ELECTRIC_ATTACK,
	SFX_GAME_BOSS_ICE_SHATTER,
	SFX_GAME_BOSS_ICE_SHOT,
	SFX_GAME_BOSS_MUD_BLAST,
	SFX_GAME_BOSS_MUD_SHOT,
	SFX_GAME_BOSS_EARTH_JUMP,
	SFX_GAME_BOSS_EARTH_LAND,
	SFX_GAME_BOSS_MAGMA_APPEAR,
	SFX_GAME_BOSS_MAGMA_HIDE,
	
	SFX_GAME_SHOT_AIR,				//	SPECIAL SHOTS
	SFX_GAME_SHOT_DARK,
	SFX_GAME_SHOT_EARTH,
	SFX_GAME_SHOT_ELECTRIC,
	SFX_GAME_SHOT_FIRE,
	SFX_GAME_SHOT_ICE_SHATTER,
	SFX_GAME_SHOT_ICE,
	SFX_GAME_SHOT_MAGMA,
	SFX_GAME_SHOT_MUD,
	SFX_GAME_SHOT_WATER_SPLASH,
	SFX_GAME_SHOT_WATER,
	
	SFX_GAME_END,

	//////////////////////////////////////////////////////////////////////////
	// VOICES , id's start from 300 SFX_VO_
	//////////////////////////////////////////////////////////////////////////

	SFX_VO_START = 300,

	SFX_VO_DOT_ANGER,
	SFX_VO_DOT_EXCLAIM,
	SFX_VO_DOT_SCREAM,
	SFX_VO_DOT_SPEAK,
	SFX_VO_FLAME,
	
	SFX_VO_BOSS_AIR_APPEAR,			// BOSSES
	SFX_VO_BOSS_AIR_DEFEAT,
	SFX_VO_BOSS_AIR_SPEAK,
	SFX_VO_BOSS_DARK_APPEAR,
	SFX_VO_BOSS_DARK_DEFEAT,
	SFX_VO_BOSS_DARK_SPEAK,
	SFX_VO_BOSS_LIGHTNING_APPEAR,
	SFX_VO_BOSS_LIGHTNING_DEFEAT,
	SFX_VO_BOSS_LIGHTNING_SPEAK,
	SFX_VO_BOSS_ICE_APPEAR,
	SFX_VO_BOSS_ICE_DEFEAT,
	SFX_VO_BOSS_ICE_SPEAK,
	SFX_VO_BOSS_MUD_APPEAR,
	SFX_VO_BOSS_MUD_DEFEAT,
	SFX_VO_BOSS_MUD_SPEAK,
	SFX_VO_BOSS_WATER_APPEAR,
	SFX_VO_BOSS_WATER_DEFEAT,
	SFX_VO_BOSS_WATER_SPEAK,
	SFX_VO_BOSS_FIRE_APPEAR,
	SFX_VO_BOSS_FIRE_DEFEAT,
	SFX_VO_BOSS_FIRE_SPEAK,
	SFX_VO_BOSS_EARTH_APPEAR,
	SFX_VO_BOSS_EARTH_DEFEAT,
	SFX_VO_BOSS_EARTH_SPEAK,
	SFX_VO_BOSS_MAGMA_APPEAR,
	SFX_VO_BOSS_MAGMA_DEFEAT,
	SFX_VO_BOSS_MAGMA_SPEAK,

	/// <summary>
	/// Set explicitly to 333, the same value it would take anyway after SFX_VO_BOSS_MAGMA_SPEAK at
	/// 332; adding a voice above it needs this number raised, or the new voice and SFX_VO_END would
	/// share 333.
	/// </summary>
	SFX_VO_END = 333,
}
