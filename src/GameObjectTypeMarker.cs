/*
 * Marks the first and last GameObjectType value of each category span, so a type's category can be
 * tested by comparing its number against a START and END pair; both bounds are inclusive members.
 */
using UnityEngine;

public enum GameObjectTypeMarker
{
	AGENT_PLAYER_START = GameObjectType.AGENT_PLAYER_WIND,
	AGENT_PLAYER_END   = GameObjectType.AGENT_PLAYER_DEAD,


	OBSTACLE_START     = GameObjectType.OBSTACLE_BUSH,
	OBSTACLE_END       = GameObjectType.OBSTACLE_CRYSTAL_BASE,
	
	COLLECTIBLE_START  = GameObjectType.COLLECTIBLE_SOUL,
	COLLECTIBLE_END    = GameObjectType.COLLECTIBLE_GOLD_SMALL,
	
	SWITCH_START       = GameObjectType.SWITCH_PROXIMITY_POWER,
	SWITCH_END         = GameObjectType.CHARGER_LINEMESH,
	
	PROJECTILE_START   = GameObjectType.PROJECTILE_ENEMY_FIRE,
	PROJECTILE_END     = GameObjectType.PROJECTILE_ENEMY_ORB_WATER,
	
	PROP_START         = GameObjectType.PROP_MULTIPLIER_TEXT,
	PROP_END           = GameObjectType.PROP_MULTIPLIER_TEXT,

	/// <summary>
	/// The BOSS and CRYSTAL spans both end at 743, and crystals 735 to 743 sit inside the boss
	/// span, so a crystal matches both.
	/// </summary>
	BOSS_START         = GameObjectType.AGENT_ENEMY_WIND_BOSS_PART,
	BOSS_END           = GameObjectType.AGENT_ENEMY_CRYSTAL_ICE,

	AGENT_ENEMY_START  = GameObjectType.AGENT_ENEMY_WIND_SOUL,
	AGENT_ENEMY_END    = GameObjectType.AGENT_ENEMY_PLAYER2,

	//from boss area
	CRYSTAL_START      = GameObjectType.AGENT_ENEMY_CRYSTAL_MED,
	CRYSTAL_END        = GameObjectType.AGENT_ENEMY_CRYSTAL_ICE,
}
