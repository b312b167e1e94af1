/*
 * Collision categories with implicit values running from ENEMY_UNIT = 8 up to NONE = 28, so
 * inserting a member shifts every later value.
 */
using UnityEngine;

public enum CollisionTag
{
	ENEMY_UNIT = 8,
	ENEMY_PROJECTILE,
	PLAYER_UNIT,
	PLAYER_PROJECTILE,
	OBSTACLE_BUSH,      //also refers to a player obstacle
	OBSTACLE_TREE,
	OBSTACLE_ROCK,
	OBSTACLE_HOLE,
	COLLECTIBLE_ONEUP,
	TRIGGER_KILLZONE,
	SWITCH,
	DISABLED_PLAYER_UNIT,
	PROJECTILE_BLOCKING_PLAYER_PROJECTILE,//for bosses
	COLLECTIBLE_ORB,
	COLLECTIBLE_GOLD,
	CRYSTAL,
	SHOOTABLE_ONEUP,
	ENEMY_BOSS,
	SPECIAL_TOP_KILLZONE,
	OBSTACLE_HURRICANE,
	NONE
}
